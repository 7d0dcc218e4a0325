/*
 * Plays a one-shot unit growth animation over the home UI. Each static Execute… entry point picks
 * a Type, builds a controller, waits on Create to load and instantiate the matching prefab, then
 * waits on Execute to play it, and finally destroys the controller. Create writes two optional
 * two-digit numbers into digit sprites, such as the old and new value for rank and grade. Execute
 * plays the animator state for the type and a sound, then waits for the animation to end. Update
 * stores tap or back input in m_OnTap, which Execute reads so that a rank-up can be cut short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.Sound;
using Samurai.App.Common;

namespace Samurai.App.Home
{

	public class cPrefabControllerHomeSamuraiPowerUpAnimtion : aPrefabController
	{

		/// <summary>
		/// Values are cast to int to index Prefabs and Names, so the enum order must match both
		/// arrays entry for entry.
		/// </summary>
		public enum Type
		{
			StrengtheningSuccess,
			StrengtheningLevelUp,
			StrengtheningGreatSuccess,
			StrengtheningGreatLevelUp,
			Evolution,
			GradeUp,
			RankUp,
		}
		
		/// <summary>
		/// Resource paths loaded by Create, one per Type value in enum order.
		/// </summary>
		private static readonly string[] Prefabs = new[]
		{
			"UI/Home/UnitGrowthDetail_growup_sucses",			//	強化成功
			"UI/Home/UnitGrowthDetail_levelup_succes",			//	レベルアップ
			"UI/Home/UnitGrowthDetail_growup_greatsucces",		//	超成功
			"UI/Home/UnitGrowthDetail_levelup_greatsucces",		//	超レベルアップ
			"UI/Home/UnitGrowthDetail_evolution",				//	進化
			"UI/Home/UnitGrowthDetail_gradeup",					//	位級昇格
			"UI/Home/UnitGrowthDetail_rankup",					//	ランク昇格
		};

		/// <summary>
		/// Format for digit sprite names; Create fills {0} with a single digit from 0 to 9.
		/// </summary>
		private static readonly string SpriteName = "s_detil_txt_suji_{0}";

		/// <summary>
		/// Animator state names that Execute plays on layer 0, indexed by m_Type.
		/// </summary>
		private static readonly string[] Names = new[]
		{
			"UnitGrowthDetail_growup_succes",				//	強化成功
			"UnitGrowthDetail_levelup_succes",				//	レベルアップ
			"UnitGrowthDetail_growup_greatsucces",			//	超成功
			"UnitGrowthDetail_levelup_greatsucces",			//	超レベルアップ
			"UnitGrowthDetail_evolution",					//	進化
			"UnitGrowthDetail_gradeup",						//	位級昇格
			"UnitGrowthDetail_rankup",						//	ランク昇格
		};

		private Type m_Type;
		/// <summary>
		/// Reassigned every frame by Update once initialized and not playing, so it holds only the
		/// current frame's input.
		/// </summary>
		private bool m_OnTap;
		private cTapChecker m_TapChecker = new cTapChecker();

		public cPrefabControllerHomeSamuraiPowerUpAnimtion( aSceneController parentScene ) : base( parentScene )
		{
		}

		public override void Awake()
		{
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( IsInitialize==false ) { return; }
			if( IsPlaying ) { return; }
			
			m_TapChecker.Update();
			m_OnTap = m_TapChecker.Tap || BackButton;
		}

		public IEnumerator Create( Type type, int param1=0, int param2=0 )
		{
			this.m_Type = type;
			cResourceManager rm = ParentScene.ResourceManager;
			// The Type value picks the path, and the bundle is polled once per frame until it has
			// loaded.
			cAssetBundle ab = rm.Load( Prefabs[(int)type], false );
			while ( ab.IsLoading ) { yield return null;	}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over,string.Empty );
			// The bundle is released once the prefab has been instantiated from it.
			ab.Unload( false );

			// Prefabs without the indexer or without some digit sprites are allowed; each missing
			// piece is skipped.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if ( indexer!=null )
			{
				UISprite left01 = indexer.getComponent<UISprite>("Left01");
				UISprite left10 = indexer.getComponent<UISprite>("Left10");
				UISprite right01 = indexer.getComponent<UISprite>("Right01");
				UISprite right10 = indexer.getComponent<UISprite>("Right10");
				if ( left01!=null )
				{
					// Ones digit of param1. For example, 12 gives digit 2 and 7 gives digit 7.
					left01.spriteName = String.Format( SpriteName, param1 % 10 );
				}
				if ( left10!=null )
				{
					// The tens sprite is shown only for values of 10 or more: 12 shows tens digit
					// 1, and 7 hides it. Values over 99 keep only the last two digits, so 123
					// shows 2 and 3.
					CSTransform.SetSafeActive( left10.gameObject, param1>=10 );
					left10.spriteName = String.Format( SpriteName, param1/10 % 10 );
				}
				if ( right01!=null )
				{
					right01.spriteName = String.Format( SpriteName, param2 % 10 );
				}
				if ( right10!=null )
				{
					CSTransform.SetSafeActive( right10.gameObject, param2>=10 );
					right10.spriteName = String.Format( SpriteName, param2/10 % 10 );
				}
			}
		}

		public IEnumerator Execute( eKunoichiSkill skill )
		{
			// Waits until Start has called InitializeEnd before showing anything.
			while ( !IsInitialize ) { yield return null; }
			Show(0f);
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if ( indexer!=null )
			{
				UIGrid left = indexer.getComponent<UIGrid>("LeftGrid");
				UIGrid right = indexer.getComponent<UIGrid>("RightGrid");
				// Lays the digit grids out again after Create has shown or hidden the tens
				// sprites.
				if ( left != null ) { left.Reposition(); }
				if ( right != null ) { right.Reposition(); }
			}
			
			Animator anim = Object.GetComponentInChildren<Animator>();

			anim.Play( Names[ (int)m_Type ], 0 );
			
			cMbCriAtomSource se = SoundManager.PlaySE("se1004");
			
			if ( skill!=eKunoichiSkill.None )
			{
				// The skill cut-in runs as its own coroutine and is not awaited, so it plays
				// alongside this animation.
				cGameManager.StartCoroutine( cPrefabControllerHomeUIKunoichiSkillCutIn.Execute( ParentScene, ParamManager.GameServer.KunoichiSkill, skill ) );
			}
			
			// Lets one frame pass after Play before the animator is checked for completion.
			yield return null;
			
			WaitForAnimation wait = new WaitForAnimation( anim, 0 );
			float count = 0f;
			while ( wait.keepWaiting )
			{
				count += Time.deltaTime;
				// Only RankUp can be skipped. A tap or back press after more than 0.5 s of waiting
				// stops the sound and ends the wait; every other type runs to the end of its
				// animation.
				if ( this.m_Type==Type.RankUp && this.m_OnTap && count>0.5f ) { se.StopImmediate(); break; }
				yield return null;
			}
			yield break;
		}

		//--------------------------------------------------------------------------------
		// 強化実行
		//--------------------------------------------------------------------------------
		public static IEnumerator ExecuteStrengthening( aSceneController parentScene, bool levelup, bool great_success, eKunoichiSkill skill )
		{
			// The two flags select one of four types. For example, levelup=true with
			// great_success=false gives StrengtheningLevelUp.
			Type type;
			if ( levelup )
			{
				if ( great_success )
				{
					type = Type.StrengtheningGreatLevelUp;
				}else
				{
					type = Type.StrengtheningLevelUp;
				}
			}else
			{
				if ( great_success )
				{
					type = Type.StrengtheningGreatSuccess;
				}else
				{
					type = Type.StrengtheningSuccess;
				}
			}
			
			var anim = new cPrefabControllerHomeSamuraiPowerUpAnimtion( parentScene );
			// Strengthening shows no numbers, so both digit parameters are 0.
			yield return anim.Create( type, 0, 0 );
			yield return anim.Execute( skill );
			// Each entry point owns its controller and destroys it once Execute has finished.
			anim.Destroy( true );
		}
		//--------------------------------------------------------------------------------
		// 階級昇格
		//--------------------------------------------------------------------------------
		public static IEnumerator ExecuteRankup( aSceneController parentScene, int rank )
		{
			var anim = new cPrefabControllerHomeSamuraiPowerUpAnimtion( parentScene );
			// The left digits show the previous rank and the right digits the new one; rank 5
			// shows 4 and 5.
			yield return anim.Create( Type.RankUp, rank-1, rank );
			yield return anim.Execute( eKunoichiSkill.None );
			anim.Destroy( true );
		}
		//--------------------------------------------------------------------------------
		// 位級昇格
		//--------------------------------------------------------------------------------
		public static IEnumerator ExecuteGradeUp( aSceneController parentScene, int grade )
		{
			var anim = new cPrefabControllerHomeSamuraiPowerUpAnimtion( parentScene );
			// Same left/right layout as rank-up, using the previous and new grade.
			yield return anim.Create( Type.GradeUp, grade-1, grade );
			yield return anim.Execute( eKunoichiSkill.None );
			anim.Destroy( true );
		}
		//--------------------------------------------------------------------------------
		// 進化
		//--------------------------------------------------------------------------------
		public static IEnumerator ExecuteEvolution( aSceneController parentScene )
		{
			var anim = new cPrefabControllerHomeSamuraiPowerUpAnimtion( parentScene );
			yield return anim.Create( Type.Evolution,  0, 0 );
			yield return anim.Execute( eKunoichiSkill.None );
			anim.Destroy( true );
		}

	}
}

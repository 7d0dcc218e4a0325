/*
 * Runs the PvP battle screen's main UI. The loader supplies every order item and cut-in, and it
 * must be assigned before Create or Update runs. Create reparents those objects under the main
 * view's player and enemy anchors, gives them shared HP blink tweens and restores the fast-forward
 * flag from player options. Release writes that flag back and saves it. Update toggles
 * fast-forward only after initialization and while IsPlaying is false. The two cut-in coroutines
 * wait for their target to initialize and for this controller to stop playing, then show, play and
 * hide the cut-in.
 */
using System;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIPvpMain : aPrefabController
	{
		public cPrefabControllerBattleUIPvpMain(aSceneController parentScene) : base (parentScene)
		{
		}

		/// <summary>
		/// Every private accessor below dereferences m_Loader, so this must be set before Create,
		/// Update or either cut-in coroutine runs.
		/// </summary>
		public cBattleUIPvpLoader Loader
		{
			get { return m_Loader;  }
			set { m_Loader = value; }
		}
		private cBattleUIPvpLoader m_Loader;

		private cMbBattleUIPvpMain         MbUIMain                 { get { return m_Loader.MbUIMain;                 } }
		public  cPrefabControllerBattleUIOrderItem[] SamuraiItemPlayer         { get { return m_Loader.SamuraiItemPlayer;          } }
		public  cPrefabControllerBattleUIOrderItem[] SamuraiItemEnemy          { get { return m_Loader.SamuraiItemEnemy;           } }
		private cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInPlayer        { get { return m_Loader.SkillCutInPlayer;           } }
		private cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInEnemy         { get { return m_Loader.SkillCutInEnemy;            } }
		private cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInPlayerSimple  { get { return m_Loader.SkillCutInPlayerSimple;     } }
		private cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInEnemySimple   { get { return m_Loader.SkillCutInEnemySimple;      } }
		private cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInPlayer    { get { return m_Loader.CommandCutInPlayer;         } }
		private cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInEnemy     { get { return m_Loader.CommandCutInEnemy;          } }

		public  class cPreloader : aAssetBundlePreloader
		{
			public cPreloader() : base() {}
			/// <summary>
			/// StartLoad is empty, so StartPreload requests nothing, but Release still calls the
			/// base class's Release on this preloader.
			/// </summary>
			public override void StartLoad( cResourceManager rm )
			{
			}
		}
		private cPreloader m_Preloader = new cPreloader();

		public override void Awake()
		{
			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public System.Collections.IEnumerator  Create( eLayer layer )
		{
			// If the root for the layer does not exist yet, it is created and awaited before
			// anything is parented under it.
			UnityEngine.GameObject rootLayerObj = cUtility.GetRoot( layer );
			if ( rootLayerObj == null )
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );

			// One fast and one slow blink tween are created on the main UI object and shared by
			// every player and enemy order item.
			cPrefabControllerBattleUIOrderItem.CreateGaugeBlinkTween( this.MbUIMain.gameObject, out m_HPGaugeBlinkTween_Fast, out m_HPGaugeBlinkTween_Slow );

			// プレイヤーサイドのオブジェクトを配置
			for ( int i = 0 ; i < cBattleUIUtility.PvpSamuraiMax ; i++ )
			{
				CSTransform.SetParentAndResetTransform( this.SamuraiItemPlayer[i].Object, this.MbUIMain.PlayerObj[i], true );
				this.SamuraiItemPlayer[i].SetHPBlinkTween( m_HPGaugeBlinkTween_Fast, m_HPGaugeBlinkTween_Slow );
				CSTransform.SetParentAndResetTransform( this.SkillCutInPlayer[i].Object, this.MbUIMain.PlayerObj[i], true );
				CSTransform.SetParentAndResetTransform( this.SkillCutInPlayerSimple[i].Object, this.MbUIMain.PlayerObjSimple[i], true );
				// The simple cut-in is first reset under its own anchor and then reparented to the
				// UI layer root, so the reset must come first.
				CSTransform.SetParent( this.SkillCutInPlayerSimple[i].Object, cUtility.GetRoot( eLayer.UI ), true );
			}
			// エネミーサイドのオブジェクトを配置
			for ( int i = 0 ; i < cBattleUIUtility.PvpSamuraiMax ; i++ )
			{
				CSTransform.SetParentAndResetTransform( this.SamuraiItemEnemy[i].Object, this.MbUIMain.EnemyObj[i], true );
				this.SamuraiItemEnemy[i].SetHPBlinkTween( m_HPGaugeBlinkTween_Fast, m_HPGaugeBlinkTween_Slow );
				CSTransform.SetParentAndResetTransform( this.SkillCutInEnemy[i].Object, this.MbUIMain.EnemyObj[i], true );
				// The -460 x offset is applied after the reset, because the reset would otherwise
				// wipe it. For the simple cut-in it is applied before the move to the UI root.
				this.SkillCutInEnemy[i].Object.transform.localPosition = new UnityEngine.Vector3(SKILL_CUTIN_ENEMY_OFFSET,0F);
				CSTransform.SetParentAndResetTransform( this.SkillCutInEnemySimple[i].Object, this.MbUIMain.EnemyObjSimple[i], true );
				this.SkillCutInEnemySimple[i].Object.transform.localPosition = new UnityEngine.Vector3(SKILL_CUTIN_ENEMY_OFFSET,0F);
				CSTransform.SetParent( this.SkillCutInEnemySimple[i].Object, cUtility.GetRoot( eLayer.UI ), true );
			}

			// The command cut-ins are not reparented here. They are only shifted 246 units down
			// for the player and 246 up for the enemy.
			this.CommandCutInPlayer.Object.transform.localPosition = new UnityEngine.Vector3(0f,COMMAND_CUTIN_PLAYER_OFFSET);
			this.CommandCutInEnemy.Object.transform.localPosition = new UnityEngine.Vector3(0f,COMMAND_CUTIN_ENEMY_OFFSET);

			for ( int i = 0 ; i < cBattleUIUtility.PvpSamuraiMax ; i++ )
			{
				// Order items start with input disabled on both sides.
				this.SamuraiItemPlayer[ i ].ButtonInputMode = eBtnInputMode.NoInput;
				this.SamuraiItemEnemy [ i ].ButtonInputMode = eBtnInputMode.NoInput;
			}

			// オプション読み込んで設定
			this.SetFastForwardMode  = ParamManager.Option.GetFlag( ePlayerOptionFlag.BattleDemoSpeedPVP );
		}

		private TweenAlpha	m_HPGaugeBlinkTween_Fast;
		private TweenAlpha	m_HPGaugeBlinkTween_Slow;

		private const float COMMAND_CUTIN_PLAYER_OFFSET = -246F;
		private const float COMMAND_CUTIN_ENEMY_OFFSET	= 246F;
		private const float SKILL_CUTIN_ENEMY_OFFSET	= -460F;
		
		public void StartPreload()
		{
			m_Preloader.StartLoad( this.ResourceManager );
		}

		
		/// <summary>
		/// The current fast-forward choice is persisted here, so it carries over to the next PvP
		/// battle when Create reads it back.
		/// </summary>
		public void Release()
		{
			m_Preloader.Release();

			// オプション保存
			ParamManager.Option.SetFlag( ePlayerOptionFlag.BattleDemoSpeedPVP, this.FastForwardMode );
			ParamManager.Option.Save();
		}

		public override void Update()
		{
			// No toggling before initialization or while IsPlaying is true; a button release
			// during those frames is ignored.
			if ( !this.IsInitialize ) return;

			if ( this.IsPlaying ) return;

			// 倍速モードON/OFF
			if ( this.PressFastForward )
			{
				// This flips the field directly and updates the sprite itself, instead of going
				// through SetFastForwardMode.
				m_FastForwardMode = !m_FastForwardMode;
				this.MbUIMain.SetFastForwardSprite( m_FastForwardMode );
			}
		}
		public void ProgressTurn(int turn, int turn_max, bool animation = true)
		{
			this.MbUIMain.SetTurn(turn, turn_max, animation);
		}

		public bool PressFastForward
		{
			// This is true only while the button's state equals Release, so each release toggles
			// the mode once.
			get { return this.MbUIMain.FastForwardButton.State == eBtnState.Release; }
		}

		public bool FastForwardMode
		{
			get { return m_FastForwardMode; }
		}
		bool m_FastForwardMode = false;

		/// <summary>
		/// This write-only setter keeps the flag and the sprite in step; Create uses it to apply
		/// the saved option.
		/// </summary>
		private bool SetFastForwardMode
		{
			set
			{
				m_FastForwardMode = value;
				this.MbUIMain.SetFastForwardSprite( m_FastForwardMode );
			}
		}

		// 武者スキルカットインおよび演出
		public System.Collections.IEnumerator SamuraiSkillCutIn( int index, cSamuraiSkillData data, bool is_enemy, eElement element, bool isSimple )
		{
			// 範囲外のインデックスは演出一切なしでスルー
			if ( index < 0 || cBattleUIUtility.PvpSamuraiMax <= index ) yield break;

			// SkillData
			cPrefabControllerBattleUIPvPBattleSkillCutIn skill_cutin;
			// is_enemy and isSimple select one of four arrays. For example, enemy, simple and
			// index 1 give SkillCutInEnemySimple[1].
			if ( is_enemy )
			{
				if (isSimple)
				{
					skill_cutin = this.SkillCutInEnemySimple[ index ];
				}
				else
				{
					skill_cutin = this.SkillCutInEnemy[ index ];
				}
			}
			else
			{
				if (isSimple)
				{
					skill_cutin = this.SkillCutInPlayerSimple[ index ];
				}
				else
				{
					skill_cutin = this.SkillCutInPlayer[ index ];
				}
			}

			while ( !skill_cutin.IsInitialize )
			{
				yield return null;
			}

			// Data is set before waiting on IsPlaying, so the cut-in is prepared while another
			// animation finishes.
			skill_cutin.SetData( data, element );

			while( this.IsPlaying )
			{
				yield return null;
			}

			// もし再生中なら内部のアニメーションを巻き戻す
			// 無論、再生中にいきなり呼び出されると位置補正をしないため、バグの原因になるが、そのパターンが存在しない
			if ( skill_cutin.IsPlayingAnim )
			{
				skill_cutin.RewindAnim();
			}
			skill_cutin.Show(0);
			skill_cutin.Play();

			// The caller resumes only after the animation ends and the cut-in has been hidden.
			while ( skill_cutin.IsPlayingAnim )
			{
				yield return null;
			}

			skill_cutin.Hide( 0 );
		}
		
		//武者コマンドカットイン
		public System.Collections.IEnumerator SamuraiCommandCutIn( cCommandActionData data, bool is_enemy )
		{
			cPrefabControllerBattleUIPvPBattleSamuraiCommand command_cutin = !is_enemy ? this.CommandCutInPlayer : this.CommandCutInEnemy;

			while ( !command_cutin.IsInitialize )
			{
				yield return null;
			}
			
			command_cutin.SetData( data );

			while( this.IsPlaying )
			{
				yield return null;
			}
			// A null or empty name skips showing entirely, and the cut-in is hidden without any
			// wait.
			if ( data.Name != null && data.Name != string.Empty )
			{
				command_cutin.Show( 0 );
				command_cutin.Play();
				// This is a fixed wait of 1.4 seconds (0.724 + 0.676) rather than polling the
				// cut-in's animation state.
				yield return new UnityEngine.WaitForSeconds( 0.724f + 0.676f );
			}
			command_cutin.Hide( 0 );
		}
	}
}

#region DLL可
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Galnovo.Demo.Common;
using Galnovo.Demo.SceneWeaponEvolution;
#endregion // DLL可

using Samurai.App.Home;

namespace Samurai.App.Demo
{
	public class cMbDemoSceneweapon_evolutionCutweapon_evolution : aMbDemoScene
	{
		private enum eSwitch
		{
			None,
			Switch,
		}

		// アニメーションを格納しているルートオブジェクト
		[SerializeField]
		private GameObject m_Root;
		// 装備ステータスを張り付けるウィンドウ
		[SerializeField]
		private GameObject m_StatusWindow;
		[SerializeField]
		private Galnovo.Demo.Atlas.GalnovoDemoAtlasProcessing m_AtlasProcessing;
		private Samurai.Sound.cSoundManager	m_SoundManager	= null;

		private int	m_NumMaterial = 0;

		[SerializeField]
		private cDebug m_DemoSceneDebug = null;

		private cState m_CurrentState = null;
		private List<cState> m_SequenceCollection = new List<cState>();

		// 強化先の武器に使用する ShadowSprite
		[SerializeField]
		private UISprite m_EvolutionWeaponSprite = null;
		[SerializeField]
		private UISprite m_EvolutionWeaponShadowSprite = null;

		// 進化前 武器
		private cWeapon m_BaseWeapon;
		private GameObject[] m_ThumbAnchor;
		private cPrefabControllerCommonItemThumb[] m_ThumbList;
		private cPrefabControllerCommonItemThumb m_ThumbWeapon;
		private cPrefabControllerHomeUIWeaponDetailStatus_Demo m_DetailStatus;
		private cThumbAtlasManager m_ThumbManager;

		public override IEnumerator Load(aSceneController sceneController)
		{
			Debug.Log("Load");

			sceneController.GenericUI.FadeBlackOut();

			cSceneCut[] cutCollection = m_Root.GetComponents<cSceneCut>();
			cCutEvolution1 cut1Script = cutCollection[0].Cut.GetComponent<cCutEvolution1>();
			int materialMax = cut1Script.LengthMoveSet;

			yield return cGameManager.StartCoroutine(CreateStatus(sceneController));

			// デバッグ初期化処理
			if (GalnovoDemoDataPool.WeaponProgress_Materials == null)
			{
				eWeaponProgressItem[] materialList = DebugInitMaterialList(materialMax);
				GalnovoDemoDataPool.WeaponProgress_Materials = materialList;
				Debug.LogWarning( "Cutweapon evolution error : GalnovoDemoDataPool.WeaponProgress_Materials is not found" );
			}

			if( GalnovoDemoDataPool.WeaponProgress_PreParam == null )
			{
				cWeapon baseWeaponData = new cWeapon( eWeapon.Axe001, 0 );
				baseWeaponData.Exp = 7;
				GalnovoDemoDataPool.WeaponProgress_PreParam = baseWeaponData;
				Debug.LogWarning( "Cutweapon evolution error : GalnovoDemoDataPool.WeaponProgress_PreParam is not found" );
			}

			if( GalnovoDemoDataPool.WeaponProgress_NewParam == null )
			{
				cWeapon evoWeaponData = new cWeapon( eWeapon.Sword023, 0 );
				evoWeaponData.Exp = 5;
				GalnovoDemoDataPool.WeaponProgress_NewParam = evoWeaponData;
				Debug.LogWarning( "Cutweapon evolution error : GalnovoDemoDataPool.WeaponProgress_NewParam is not found" );
			}

			m_NumMaterial = Array.FindIndex( GalnovoDemoDataPool.WeaponProgress_Materials , EndMaterial );
			if ( m_NumMaterial < 0 )
			{
				m_NumMaterial = GalnovoDemoDataPool.WeaponProgress_Materials.Length;
			}
			Func<cSceneCut, Func<int, Action<cSceneState>>> SetState = (target) =>
				{
					return (id) =>
					{
						int targetId = target.IdVariation[id];
						return (state) =>
						{
							state.Current	 = targetId;
							state.Cut		 = target.Cut;
							state.Animator	 = target.Animator;
						};
					};
				};

			Func<cDebug, cWeapon, eRare> GetRare = (debug, weapon) =>
				{
					return debug == null || debug.Rare == cDebug.eReality.None
						   ? weapon.Rare
						   : (eRare)debug.Rare;
				};
			Func<eRare, int> GetResultId = (rare) => (int)rare - 1;

			Func<cSceneState.eSkip, cState.eTouch, Func<eSwitch, Func<cDebug, cWeapon, Func<cSceneCut, Action<List<cState>>>>>> InitState = (skip, touch) =>
				{
					var state = new cState();
					state.Skip = skip;
					state.Touch = touch;
					return (modeSwitch) =>
					{
						var flg = modeSwitch == eSwitch.Switch;
						return (debug, weapon) =>
						{
							var index = flg
										? GetResultId(GetRare(debug, weapon))
										: 0;
							return (target) =>
							{
								SetState(target)(index)(state);
								return (list) =>
								{
									list.Add(state);
								};
							};
						};
					};
				};

			cWeapon demo_weapon = GalnovoDemoDataPool.WeaponProgress_NewParam;
			InitState(cSceneState.eSkip.None, cState.eTouch.None)
				(eSwitch.None)(m_DemoSceneDebug, demo_weapon)(cutCollection[0])(m_SequenceCollection);

			InitState(cSceneState.eSkip.Standby, cState.eTouch.Standby)
				(eSwitch.None)(m_DemoSceneDebug, demo_weapon)(cutCollection[1])(m_SequenceCollection);

			InitState(cSceneState.eSkip.None, cState.eTouch.Standby)
				(eSwitch.Switch)(m_DemoSceneDebug, demo_weapon)(cutCollection[2])(m_SequenceCollection);

			yield return cGameManager.StartCoroutine( m_AtlasProcessing.SetWeaponAtlas( sceneController, GalnovoDemoDataPool.WeaponProgress_NewParam.ID, m_EvolutionWeaponSprite, "all") );
			yield return cGameManager.StartCoroutine( m_AtlasProcessing.SetWeaponAtlas( sceneController, GalnovoDemoDataPool.WeaponProgress_NewParam.ID, m_EvolutionWeaponShadowSprite, "all") );

			yield return null;
		}

		/// <summary>
		/// デモ武器情報を表示するウィンドウを生成
		/// </summary>
		public IEnumerator CreateStatus(aSceneController sceneController)
		{
			cResourceManager rm = sceneController.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIWeaponDetailStatus" , false );

			m_DetailStatus = new cPrefabControllerHomeUIWeaponDetailStatus_Demo( sceneController );
			yield return cGameManager.StartCoroutine(m_DetailStatus.Create( true, cPrefabControllerHomeUIWeaponDetailStatus.DispMode.Other ));
			CSTransform.SetParent( m_DetailStatus.Object,  m_StatusWindow, true );
			ab.Unload( false );
			yield return null;
		}

		public override IEnumerator Exec(aSceneController sceneController)
		{
			m_SoundManager = sceneController.SoundManager;

			yield return cGameManager.StartCoroutine(CreateItem(sceneController));
			ShowThumb();
			ShowStatus();
			ShowNewStatus();

			sceneController.GenericUI.FadeIn(0f);

			// シーケンスが終了しても、ユーザータッチを待つため、シーケンス終了で抜けてはならない
			for (IEnumerator e = PlaySequence(sceneController); e.MoveNext(); )
			{
				yield return e.Current;
			}
			Debug.Log( "全アニメーション再生終了" );
			m_CurrentState.Touch = cState.eTouch.Standby;

			// シーン遷移条件：ユーザータッチ
			while (!JudgeEnd()) { yield return null; }

			yield return null;
		}

		public override IEnumerator End(aSceneController sceneController)
		{
			Debug.Log("End");

			m_AtlasProcessing.PurgeAtlas();
			yield return FinishThumbManager();
			ReleaseThumb();
			sceneController.GenericUI.FadeBlackOut();
			yield return null;
		}

		#region 演出再生処理
		/// <summary>
		/// シーケンス
		/// </summary>
		private IEnumerator PlaySequence(aSceneController sceneController)
		{
			// BGM消音
			MuteBGM(true);

			foreach (var state in m_SequenceCollection)
			{
				state.Cut.SetActive(true);
				m_CurrentState = state;
				for (IEnumerator e = PlayElement(state); e.MoveNext(); )
				{
					yield return e.Current;
				}
				state.Cut.SetActive(IsEndFinalState(m_SequenceCollection));

			}

			// BGM消音解除
			MuteBGM(false);
		}
		private IEnumerator PlayElement(cSceneState state)
		{
			state.PlayCurrentState();

			while (!state.IsEnd) { yield return null; }
			if (m_CurrentState.Skip == cSceneState.eSkip.Done)
			{
				MuteSE(false);
			}
		}

		#endregion // 演出再生処理

		#region GetterSetterメソッド

		public void StateEnd()
		{
			m_CurrentState.IsEnd = true;
		}

		// 最終ステートが終了している
		private bool IsEndFinalState(List<cState> list)
		{
			var final = list.Count - 1;
			var state = list[final];
			return state.IsEnd;
		}

		#endregion //GetterSetterメソッド

		#region デバッグイベント

		/// <summary>
		/// 武器情報を表示するウィンドウの表示更新：NEWアイコン
		/// </summary>
		public void ShowNewIcon( UISprite newIcon )
		{
			newIcon.gameObject.SetActive( GalnovoDemoDataPool.WeaponProgress_NewParam.IsNew );
		}

		/// <summary>
		/// 武器情報を表示するウィンドウの表示更新：ステータス
		/// </summary>
		public void ShowNewStatus()
		{
			m_DetailStatus.SetDemoStatus( GalnovoDemoDataPool.WeaponProgress_NewParam, GalnovoDemoDataPool.WeaponProgress_NewParam );
		}

		/// <summary>
		/// シーン遷移
		/// </summary>
		public void InputHandler()
		{
			if (m_CurrentState.Touch == cState.eTouch.Done)
			{
				return;
			}
			SkipEffect(m_CurrentState);
			m_CurrentState.Touch = cState.eTouch.Done;
		}

		/// <summary>
		/// スキップ：制度現象用
		/// </summary>
		private void SkipEffect(cState state)
		{
			if (state.Skip == cSceneState.eSkip.None)
			{
				return;
			}

			if (state.Skip == cSceneState.eSkip.Done)
			{
				// 連打対策
				return;
			}

			// 状態終了を軸に、シーケンスは前に進ませる
			// 通過点で状態を終了し、進めることを防止する
			state.IsEnd = true;
			state.Skip = cSceneState.eSkip.Done;

			// スキップ時にSE消しておかないと訳わからない演出になる
			MuteSE(true);
			return;
		}

		// アニメーションが実行されるたびに押されるイベント（
		public void PlaySoundEffect( string queName )
		{
			foreach( var cueSheetName in SoundCueSheet )
			{
				if ( m_SoundManager.HasCue( cueSheetName , queName ) == true )
				{
					aMb.printf( System.String.Format("【SE】{0}を再生！！" , queName ) );
					this.PlaySE( cueSheetName , queName , false );
					break;
				}
			}
		}

		// アニメーションが実行されるたびに押されるイベント（
		public void PlaySoundVoice( string queName )
		{
			foreach( var cueSheetName in SoundCueSheet )
			{
				if ( m_SoundManager.HasCue( cueSheetName , queName ) == true )
				{
					aMb.printf( System.String.Format("【Voice】{0}を再生！！" , queName ) );
					this.PlaySE( cueSheetName , queName , false );
					break;
				}
			}
		}


		/// <summary>
		/// JudgeMethod　武器強化
		/// シーン遷移条件
		/// </summary>
		public bool JudgeEnd()
		{
			return IsEndFinalState(m_SequenceCollection) && m_CurrentState.Touch == cState.eTouch.Done;
		}

		#endregion // デバッグイベント
		
		#region モーション、サムネ操作 

		/// <summary>
		/// アイテムの生成
		/// </summary>
		public IEnumerator CreateItem( aSceneController ParentScene )
		{
			m_ThumbManager = new cThumbAtlasManager();

			eWeaponProgressItem[] materialList = GalnovoDemoDataPool.WeaponProgress_Materials;

			// アイテム作成：素材
			m_ThumbList = new cPrefabControllerCommonItemThumb[m_NumMaterial];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ThumbList, eLayer.UI, 1f, 0, true));

			// アイテム作成：強化前武器
			m_ThumbWeapon = new cPrefabControllerCommonItemThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_ThumbWeapon.create(eLayer.UI, 1f));
			
			// アイテム作成：強化するために使用する素材
			for( int i = 0; i < m_NumMaterial; i++ )
			{
				cItem item = new cItem(eItemCategory.WeaponProgress, (uint)materialList[i]);
				m_ThumbList[i].setItem( item , eItemThumbType.None );
				m_ThumbList[i].setSimple();
				m_ThumbList[i].setButtonMode( eBtnInputMode.NoInput );
				yield return cGameManager.StartCoroutine( m_ThumbList[i].loadAtlas() );
			}

			// アイテム作成：強化前武器
			m_ThumbWeapon.setWeapon( GalnovoDemoDataPool.WeaponProgress_PreParam , false , eItemThumbType.None );
			m_ThumbWeapon.setSimple();
			m_ThumbWeapon.setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_ThumbWeapon.loadAtlas() );

			StartThumbManager();
		}

		/// <summary>
		/// 非表示だったオブジェクトの表示
		/// </summary>
		public void ShowThumb()
		{
			for (int i = 0; i < m_NumMaterial; i++)
			{
				m_ThumbList[i].Show(0f);
			}
			m_ThumbWeapon.Show(0f);
		}

		/// <summary>
		/// デモ武器情報を表示するウィンドウの表示
		/// </summary>
		public void ShowStatus()
		{
			m_DetailStatus.Show(0f);
		}

		/// <summary>
		/// メモリを解放を行うためのサムネイルマネージャを始動する
		/// </summary>
		public void StartThumbManager()
		{
			cGameManager.StartCoroutine(m_ThumbManager.execute());
		}

		/// <summary>
		/// メモリを解放を行うためのサムネイルマネージャを終了する
		/// </summary>
		Coroutine FinishThumbManager()
		{
			return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}

		/// <summary>
		/// メモリの解放：サムネ
		/// </summary>
		public void ReleaseThumb()
		{
			for (int i = 0; i < m_ThumbList.Length; i++)
			{
				cPrefabControllerCommonItemThumb p = m_ThumbList[i];
				p.releaseAtlas();
			}
			m_ThumbWeapon.releaseAtlas();
		}

		/// <summary>
		/// 武器サムネイル並び替え
		/// </summary>
		public void RepositionItem(GameObject[] moveSet)
		{
			aMb.printf( moveSet );
			GameObject[] itemList = new GameObject[m_NumMaterial];
			GameObject weapon;

			GameObject moveSetArray = moveSet[m_NumMaterial-1];
			weapon = moveSetArray.transform.FindChild( "weapon" ).gameObject;

			// 表示切り替え
			for( var i = 0; i < moveSet.Length; i++ )
			{
				if( i != (m_NumMaterial-1) )
				{
					moveSet[i].SetActive( false );
				}
				else
				{
					moveSet[i].SetActive( true );
				}
			}

			for( var i = 0; i < m_NumMaterial; i++ )
			{
				string path = "item_" + (i+1);
				itemList[i] = moveSetArray.transform.FindChild( path ).gameObject;
			}


			for( var i = 0; i < m_NumMaterial; i++ )
			{
				CSTransform.SetParentNoChangeLocalTransform( m_ThumbList[i].Object, itemList[i] , true );
			}
			CSTransform.SetParentNoChangeLocalTransform( m_ThumbWeapon.Object, weapon, true );
		}
		#endregion


		#region Debug：パラメータ決め打ち
		/// <summary>
		/// デバッグ初期化処理：素材数
		/// IDレンジが指定されていること前提で処理する
		/// </summary>
		public eWeaponProgressItem[] DebugInitMaterialList(int materialMax)
		{
			eWeaponProgressItem[] list = new eWeaponProgressItem[materialMax];
			if (m_DemoSceneDebug == null || m_DemoSceneDebug.MaterialCount > materialMax)
			{
				eWeaponProgressItem item = eWeaponProgressItem.No001;
				list.SetValue(item, 0);
			}
			else
			{
				for (int i = 0; i < m_DemoSceneDebug.MaterialCount; i++)
				{
					eWeaponProgressItem mItem = (eWeaponProgressItem)(m_DemoSceneDebug.Id + i);
					list.SetValue(mItem, i);
				}
			}
			return list;
		}

		private bool EndMaterial(eWeaponProgressItem item)
		{
			if (item == eWeaponProgressItem.No000)
			{
				return true;
			}
			return false;
		}

		#endregion



	} // class cMbDemoSceneweapon_evolutionCutweapon_evolution
}// namespace Samurai.App.Demo

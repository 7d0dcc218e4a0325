/*
 * Plays a skill cut-in on the home screen, with one item prefab for each entry in a uint list.
 * Execute runs three coroutines in a fixed order. Setup loads the item prefabs and the shared
 * prefab, parents each item under a position anchor and starts its data setup with a staggered
 * wait. StartAnimation shows the panel, waits for the item class's static isOver, then hides it.
 * Finish sets a forced-end flag, waits until m_AnimationPlaying drops, then destroys the
 * controller.
 */
using System.Collections;
using UnityEngine;

using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// Home画面カットインプレハブコントローラ.
	/// </summary>
	public class cPrefabControllerHomeUIKunoichiSkillCutIn : aPrefabController
	{
		private const int		WaitTime = 15;					//! 間隔のウエイト(フレーム単位)

		//--------------------------------------------------------
		// メンバ変数.

		private int				m_Count;						//! 個数
		/// <summary>
		/// Filled with four anchors in Awake; Create picks anchor i for item i, so the list passed
		/// in must have at most four entries.
		/// </summary>
		private GameObject[]	m_Basepos;						//! ベース位置
		private ArrayList		m_Items;						//! アイテム

		/// <summary>
		/// Set by Finish or by an empty list; it makes StartAnimation skip entirely or stop any of
		/// its waits early.
		/// </summary>
		private bool			m_ReserveForceEnd;				//! 強制終了が要求された
		/// <summary>
		/// True only from the start of Show to the end of the hide wait in StartAnimation; Finish
		/// waits on it before destroying.
		/// </summary>
		private bool			m_AnimationPlaying;				//! アニメーション中

		//--------------------------------------------------------
		// メソッド.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーン.</param>
		public cPrefabControllerHomeUIKunoichiSkillCutIn( aSceneController parentScene ) : base( parentScene )
		{
			// OnDestroy sets m_Items to null, so the null checks in Create only trip after the
			// controller has been destroyed.
			m_Items	= new ArrayList();
		}

		/// <summary>
		/// 早期更新.
		/// </summary>
		public override void Awake()
		{
			//pos
			m_Basepos = new GameObject[4];
			cMbUIControlIndexer Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Basepos[0] = Indexer.getGameObject("Pos1");
			m_Basepos[1] = Indexer.getGameObject("Pos2");
			m_Basepos[2] = Indexer.getGameObject("Pos3");
			m_Basepos[3] = Indexer.getGameObject("Pos4");
			ShowInit();
		}

		/// <summary>
		/// 遅い更新.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新リクエスト.
		/// </summary>
		public override void Update()
		{
			if( !this.IsInitialize ){
				return;
			}

			if (IsPlaying)
			{
				return;
			}
		}

		/// <summary>
		/// プレハブの生成.
		/// </summary>
		/// <param name="list">List.</param>
		private IEnumerator Create(uint[] list, Common.eKunoichiSkill skill)
		{
			this.m_Count = list.Length;

			// Create yields often, and OnDestroy may clear m_Items between yields; each of these
			// checks ends the coroutine instead of touching a cleared list.
			if (m_Items == null)	{	yield break;	}
			
			//元の情報をクリア
			m_Items.Clear();

			//Prefab読み込み
			cResourceManager rm = ParentScene.ResourceManager;

			//アイテム
			cAssetBundle ab = rm.Load( "UI/Home/UIKunoichiSkillCutInItem", false );
			for(int i=0;i<m_Count;i++){
				cPrefabControllerHomeUIKunoichiSkillCutInItem item = new cPrefabControllerHomeUIKunoichiSkillCutInItem( ParentScene );
				yield return cGameManager.StartCoroutine( item.Create( ab, null ) );
				if (m_Items == null)	{	yield break;	}
				m_Items.Add( item );
			}
			// The item bundle is unloaded only after every item has been created from it.
			ab.Unload(false);

			//共通
			ab = rm.Load( "UI/Home/UIKunoichiSkillCutIn", false );
			// The shared prefab is instantiated only once its bundle has finished loading.
			while( ab.IsLoading ){ yield return null; }
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.Generic, string.Empty );
			ab.Unload(false);

			//全ての初期化を待つ
			if (m_Items == null)	{	yield break;	}
			// Every item must report IsInitialize before it is re-parented and given data.
			foreach( aPrefabController item in m_Items )	{
				while( !item.IsInitialize ){ yield return null; }
			}

			//表示初期化
			while( !this.IsInitializeEnded ){ yield return null; }

			//セットアップ
			for (int i = 0; i < m_Count; i++)
			{
				if (m_Items == null) { yield break; }
				cPrefabControllerHomeUIKunoichiSkillCutInItem item = (cPrefabControllerHomeUIKunoichiSkillCutInItem)m_Items[i];

				//位置を変更
				item.Object.transform.parent = this.m_Basepos[i].transform;
				item.Object.transform.localPosition = Vector3.zero;
	
				// Item i gets a wait of WaitTime × i frames, so four items get 0, 15, 30 and 45,
				// which staggers their entry.
				yield return cGameManager.StartCoroutine(item.setData((Common.eKunoichi)list[i], skill, WaitTime * i));
			}

			//終わり
			yield return null;
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public static IEnumerator Execute (aSceneController parent, uint[] kunoichiilist, Common.eKunoichiSkill skill)
		{
			cPrefabControllerHomeUIKunoichiSkillCutIn cutin = new cPrefabControllerHomeUIKunoichiSkillCutIn(parent);
			// The three steps always run in order, so Finish destroys the controller even when
			// Setup found an empty list.
			yield return cGameManager.StartCoroutine(cutin.Setup(parent, kunoichiilist, skill));
			yield return cGameManager.StartCoroutine(cutin.StartAnimation());
			yield return cGameManager.StartCoroutine(cutin.Finish());

		}


		/// <summary>
		/// 破棄時に呼ばれます.
		/// </summary>
		public override void OnDestroy()
		{
			if (this.m_Items != null)
			{
				foreach (aPrefabController item in this.m_Items)
				{
					item.Destroy(true);
				}
				// Nulling the list makes any Create coroutine that is still pending stop at its
				// next check.
				this.m_Items = null;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// 実行をリクエスト
		/// </summary>
		public IEnumerator Setup (aSceneController parent, uint[] kunoichiilist, Common.eKunoichiSkill skill)
		{
			//フラグ初期化
			m_ReserveForceEnd	= false;
			m_AnimationPlaying	= false;
			
			//数が無い
			int Len = kunoichiilist.Length;
			// With an empty list no prefab is loaded, so StartAnimation returns at once and Finish
			// destroys right away.
			if( Len == 0 ){
				m_ReserveForceEnd = true;
				yield break;
			}

			// Static state on the item class is set with the count before any item exists;
			// StartAnimation later polls that class's static isOver.
			cPrefabControllerHomeUIKunoichiSkillCutInItem.Init(Len);

			//プレハブ読み込み
			yield return cGameManager.StartCoroutine(Create(kunoichiilist, skill));
		}

		/// <summary>
		/// カットイン再生.
		/// </summary>
		public IEnumerator StartAnimation ()
		{
			//強制終了ならやらない
			if( m_ReserveForceEnd )		{
				yield break;
			}
			
			//SEを演出の先頭で鳴らす
			SoundManager.PlaySE("se005", false, string.Empty, string.Empty);
			
			//ここまで来たら演出中	
			m_AnimationPlaying = true;
			
			//初回起動
			Show(0f);
			// Each wait also ends once m_ReserveForceEnd is set, so a forced end cannot leave the
			// animation waiting forever.
			while( !m_ReserveForceEnd && !IsShow )		{
				yield return null;
			}
			while (!m_ReserveForceEnd && !cPrefabControllerHomeUIKunoichiSkillCutInItem.isOver)
			{
				yield return null;
			}
			
			//隠す
			Hide(0f);
			
			while( !m_ReserveForceEnd && IsShow ){
				yield return null;
			}

			//フラグ下げる
			m_AnimationPlaying = false;
		}

		/// <summary>
		/// 強制終了.
		/// </summary>
		public IEnumerator Finish ()
		{
			// Setting this first lets any running StartAnimation loop exit and clear
			// m_AnimationPlaying, which ends the wait below.
			m_ReserveForceEnd = true;
			
			//アニメーションが終わるまで待つ
			while( m_AnimationPlaying )	{
				yield return null;
			}
			
			this.Destroy(true);
		}
	}
}

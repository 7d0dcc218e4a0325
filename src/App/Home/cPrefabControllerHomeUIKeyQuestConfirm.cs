/*
 * Confirmation dialog that asks whether to spend key items on a quest. create loads the prefab,
 * instantiates it on the UI_Over layer, fills the title, message and remaining-count labels, loads
 * the key's thumbnail, and disables Yes when the player has fewer keys than needed. execute waits
 * for initialisation, shows the dialog, and polls the flags Update sets until Yes or No is
 * released. It then stores the answer in Result, hides the dialog and waits for the hide
 * animation. OnDestroy releases the key thumbnail atlas loaded in create.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;


namespace Samurai.App.Home 
{
	public class cPrefabControllerHomeUIKeyQuestConfirm : aPrefabController 
	{
	    /**
		 *  実体
		 */

        UILabel         m_Title;
        UILabel         m_Text;
		UILabel         m_Count;
		UISprite        m_Key;

		cMbUIControlButton m_No;
		cMbUIControlButton m_Yes;

        bool    m_PressNo;
		bool    m_PressYes;

        /// <summary>
        /// False unless Yes ended the last execute.
        /// </summary>
        bool    m_Result;

        cKeyItemData    m_KeyItemData;

        /**
		 *  プロパティ
		 */

        public cPrefabControllerHomeUIKeyQuestConfirm(aSceneController parentScene) : base(parentScene)
		{
		}

        public bool Result
        {
			get { return m_Result; }
        }

        /**
		 *	メソッド
		 */

        // 構築
        public IEnumerator create(
            eKeyItem key, int count,
            string questname,int minute, int last)
        {
            cResourceManager rm = ParentScene.ResourceManager;

			// アセットを動的ロード
			cAssetBundleBinder binder = rm.LoadBinder(
				@"UI/Home", new string[] { @"UIKeyQuestConfirm" });

			// Waits for the binder's load to finish before the prefab bundle itself is loaded.
			while (binder.IsLoading)
			{ yield return null; }

			string abName = @"UI/Home/UIKeyQuestConfirm";
			cAssetBundle ab = rm.Load(abName);

			while (ab.IsLoading)
			{ yield return null; }
			
			// Prefab実体化
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			// The bundle is unloaded and the binder released once the prefab has been
			// instantiated.
			ab.Unload(false);
			binder.Release();

			// Waits one frame before using the labels and buttons, which Awake looks up from the
			// instantiated prefab.
			yield return null;

            // テキスト
            m_Title.text = Text.Get(@"QuestKeyTitle");
            m_KeyItemData = ParamManager.getKeyItemData(key);

            // A positive minute selects the four-argument QuestKeyText5 message, which includes
            // the minutes; otherwise the three-argument QuestKeyText3 message is used.
            if (minute > 0)
            {
                m_Text.text =
                    string.Format(
                    Text.Get(@"QuestKeyText5"),
                    m_KeyItemData.Name, count, questname, minute);
            }
            else
            {
                m_Text.text =
                    string.Format(
                    Text.Get(@"QuestKeyText3"),
                    m_KeyItemData.Name, count, questname);
            }

            m_Count.text = string.Format(
                Text.Get(@"QuestKeyText2"), last);

            // サムネイル
            yield return cGameManager.StartCoroutine(
                m_KeyItemData.loadThumbAtlas(false));

            UIAtlas atlas = m_KeyItemData.getThumbAtlas();
            // The sprite is switched to the thumbnail only if the atlas loaded; otherwise it keeps
            // its prefab image.
            if (atlas != null)
            {
                m_Key.atlas = atlas;
                m_Key.spriteName = @"thumbnail";
            }

            // ボタンの有効化
            m_Yes.Mode = last < count ? eBtnInputMode.TapDisable : eBtnInputMode.Enable ;
        }
		
		/// <summary>
		/// 破棄時処理
		/// </summary>
		public override void OnDestroy()
		{
			// Assumes create has already set m_KeyItemData.
			m_KeyItemData.releaseThumbAtlas();
		}

		
		/// <summary>
		/// 実行。
		/// ※「いいえ」なら false を返す。
		/// </summary>
		/// <returns></returns>
		public IEnumerator execute()
		{
			// 初期化待機
			while (!IsInitialize)
			{
				yield return null;
			}
			
			Show(0.0f);
			
			m_Result = false;
			while (true)
			{
				// Yields before checking, so Update runs at least once after Show. No is checked
				// first, so if both buttons are released in the same frame the result stays false.
				yield return null;

                // 「いいえ」
                if (m_PressNo)
                    break;

                // 「はい」
				if(m_PressYes)
				{
					m_Result = true;
					break;
				}
			}
			
			Hide(0.0f);
		
			// 演出終了待機
			while (IsPlaying)
			{
				yield return null;
			}
		}
    
	    //---------------------------------------------------------------
	    /// <summary>
        /// 初期化
	    /// </summary>
        //---------------------------------------------------------------
        public override void Awake()
        {
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
            m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
			m_Count = indexer.getGameObject("Count").GetComponent<UILabel>();
			m_Key = indexer.getGameObject("Key").GetComponent<UISprite>();

			m_No = indexer.getGameObject("No").GetComponent<cMbUIControlButton>();
			m_Yes = indexer.getGameObject("Yes").GetComponent<cMbUIControlButton>();

			ShowInit();
        }

	    //---------------------------------------------------------------
	    /// <summary>
	    /// 開始
	    /// </summary>
        //---------------------------------------------------------------
        public override void Start()
        {
			// 初期化待機終了
			InitializeEnd();
        }

	    //---------------------------------------------------------------
	    /// <summary>
        /// 更新
	    /// </summary>
        //---------------------------------------------------------------
        public override void Update()
        {
            
			// 初期化待機
			if (!IsInitialize)
				return;

			// 演出中は更新しない
			if (IsPlaying)
				return;
			
			// Recomputed every Update, so each flag is true only while its button is in the
			// Release state.
			m_PressNo = m_No.State == eBtnState.Release;
			m_PressYes = m_Yes.State == eBtnState.Release;
        }
	}
}

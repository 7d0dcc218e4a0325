/*
 * Shows a dialog built from a list of text and image items stacked vertically in a container. The
 * static Execute overloads fetch the item list from the game server by info ID, then run Create,
 * Execute and Destroy. Create loads the dialog prefab and builds the items by cloning hidden
 * templates; image items are downloaded before they are positioned. Execute waits for
 * initialization, activates the items, shows the dialog, waits for the back flag that Update sets,
 * then hides and destroys the items. OnDestroy also destroys the items, and DestroyItem nulls the
 * list, so a second call does nothing.
 */
using System.IO;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// 画像とテキストを表示する汎用ダイアログ
	/// </summary>
    public class cPrefabControllerCommonWebDetailDialog : aPrefabController
    {
		/// <summary>
		/// 情報のタイプ
		/// </summary>
		public class Info
        {
			/// <summary>
			/// Values are cast directly from the server's integer type, so 1 is an image and 2 is a
			/// text item. CreateItem skips None and any other value.
			/// </summary>
			public enum Type
			{
				None    = 0,
				Image	= 1,
				Text	= 2,
			}
	        public Type type;
	        public string value;

	        public Info(Type type, string value)
	        {
		        this.type = type;
		        this.value = value;
	        }
        }

		/// <summary>
		/// 共通インフォメーション
		/// </summary>
	    public enum InfoId
	    {
		    /// <summary>
		    /// The server info ID is this value plus one, so RuneHelp (2) requests information 3.
		    /// </summary>
		    TowerHelp = 0,		// 塔の攻略情報
		    GradeUpHelp,		// グレードアップ情報
		    RuneHelp,			// オーブの強化情報
		}

        /// <summary>
        /// Gap added below every item when stacking.
        /// </summary>
        const int MERGIN = 10;
        GameObject m_Container;
        GameObject m_ItemText;
		GameObject m_ItemImage;
		/// <summary>
		/// Holds the cloned item GameObjects so that Execute can activate them and DestroyItem can
		/// remove them.
		/// </summary>
		ArrayList m_ItemList;

		Samurai.UI.cMbUIControlButton m_BackButton;
		Samurai.UI.cMbUIControlButton m_BackFilter;

		bool m_BackPress;

        public cPrefabControllerCommonWebDetailDialog(aSceneController parentScene) : base(parentScene) { }

		//サーバーから受け取った共通情報を元にポップアップを生成する
        public IEnumerator Create(Samurai.Network.cCommonWebDetailParam[] param)
        {
            // Each server entry becomes an Info with its type cast and its value copied.
            Info[] infos = param.Select(v => new Info((Info.Type)v.Type, v.Value)).ToArray();

	        yield return Create(infos);
        }

        public IEnumerator Create(Info[] infos)
        {
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab;
            ab = rm.Load("UI/Common/WebDetailDialog");
            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);

			yield return null;

            yield return CreateItem(infos);
        }

		public IEnumerator Execute()
        {
            while (!IsInitialize)
                yield return null;

            // The clones start inactive because the templates were deactivated before cloning, so
            // they only appear from this point.
            foreach(var item in m_ItemList)
            {
                CSTransform.SetSafeActive((GameObject)item, true);
            }

			Show(0f);
            SoundManager.PlaySE("se009");

            // Waits for the show to finish before polling m_BackPress, which Update only refreshes
            // while not playing.
            while (IsPlaying)
                yield return null;

            while (true)
            {
				if (m_BackPress)
					break;

                yield return null;
            }

            Hide(0f);
            while (IsPlaying)
                yield return null;
			DestroyItem();
        }

		public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

            m_Container		= indexer.getGameObject("Container");
			m_ItemImage		= indexer.getGameObject("ItemImage");
			m_ItemText		= indexer.getGameObject("ItemText");

			m_BackButton = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BackButton");
			m_BackFilter = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BackFilter");

			ShowInit();
        }
        
        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
			if (!IsInitialize) return;
            if (IsPlaying) return;

			//ボタンのリリースをポーリングして調べる
			bool is_Back = (m_BackButton.State == eBtnState.Release || m_BackFilter.State == eBtnState.Release);
			// Recomputed on every idle frame, so it is true only on frames where a release or the
			// back flag is seen.
			m_BackPress = (is_Back || this.BackButton);
        }

		IEnumerator CreateItem(Info[] infos)
		{
			m_ItemList = new ArrayList();

			// Hides the templates, so they are not shown themselves and their clones start
			// inactive.
			CSTransform.SetSafeActive(m_ItemImage, false);
			CSTransform.SetSafeActive(m_ItemText, false);

			// Running top edge for the next item, counted downward from 0 in the container's local
			// space.
			float y = 0;

			// Worked example: a 40-high text item is centred at -20 and leaves y at -50. A
			// following 100-high image is centred at -100 and leaves y at -160.
			foreach (Info info in infos)
			{
				if (info.type == Info.Type.Text)
				{
					GameObject item = UnityEngine.Object.Instantiate(m_ItemText) as GameObject;
					UILabel label = item.GetComponent<UILabel>();
					label.text = info.value;
					y = SetItemPosition(item, y, label.height);
					m_ItemList.Add(item);
				}
				else if (info.type == Info.Type.Image)
				{
					GameObject item = UnityEngine.Object.Instantiate(m_ItemImage) as GameObject;
					string filename = info.value;
					// A file name without an extension gets ".png" appended, so "banner" becomes
					// "banner.png", while "banner.jpg" stays as it is.
					if (string.IsNullOrEmpty(Path.GetExtension(filename)))
					{
						filename += ".png";
					}
					UI2DSprite sprite = item.GetComponent<UI2DSprite>();
					sprite.sprite2D = null;
					yield return cOfficialInfomation.DownLoadWebImage(sprite, filename, true);
					// The item is positioned using the widget height after the download completes.
					// MakePixelPerfect is applied only afterwards, so any size change it makes
					// does not move the item.
					y = SetItemPosition(item, y, sprite.height);
					sprite.MakePixelPerfect();
					m_ItemList.Add(item);
				}
			}
		}

		private float SetItemPosition(GameObject obj, float y, float height)
		{
			obj.transform.localScale = Vector3.one;
			height /= 2;
			// Assigning transform.parent keeps the world transform, so the scale is reset again
			// after reparenting to keep the item at unit local scale.
			obj.transform.parent = m_Container.gameObject.transform;
			y -= height;
			obj.transform.localPosition = new Vector3(0 , y , 0);
			obj.transform.localScale = Vector3.one;
			// y moves past the item's lower half plus the margin, ready for the next item's top
			// edge.
			y -= (height + MERGIN);	// 隙間をあける
			return y;
		}

		private void DestroyItem()
		{
			if (m_ItemList != null)
			{
				for (int i = 0; i < m_ItemList.Count; i ++)
				{
					GameObject item = (GameObject)m_ItemList[i];
					// Unity's object truthiness skips items that have already been destroyed.
					if (item)
					{
						UnityEngine.Object.Destroy(item);
						m_ItemList[i] = null;
					}
				}
				m_ItemList = null;
			}
		}

		public override void OnDestroy()
		{
			DestroyItem();
		}

		public static IEnumerator Execute(aSceneController scene, InfoId id)
        {
            Samurai.Network.cCommonWebDetailParam[] details = null;
            // The server ID is the enum value plus one; the callback stores the returned details
            // for Create.
            yield return cGameManager.GetInstance().ParamManager.GameServer.getCommonInformation((uint)id + 1, (currentDetail) => { details = currentDetail; });

			var dialog = new cPrefabControllerCommonWebDetailDialog(scene);
            yield return dialog.Create(details);
            yield return dialog.Execute();
            dialog.Destroy(true);
        }
        public static IEnumerator Execute(aSceneController scene, uint id)
        {
            Samurai.Network.cCommonWebDetailParam[] details = null;
            // Unlike the InfoId overload, this one passes the raw ID to the server unchanged.
            yield return cGameManager.GetInstance().ParamManager.GameServer.getCommonInformation(id, (currentDetail) => { details = currentDetail; });

			var dialog = new cPrefabControllerCommonWebDetailDialog(scene);
			yield return dialog.Create(details);
			yield return dialog.Execute();
			dialog.Destroy(true);
		}
	}
}

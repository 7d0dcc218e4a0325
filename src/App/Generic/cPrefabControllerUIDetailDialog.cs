/*
 * Shows a dialog that lays out a message as a vertical stack of cloned text labels inside a
 * container. Create loads and instantiates the prefab. Open waits for initialization, splits the
 * message around <Image=" ... "> markers to build the items, shows the dialog and waits until
 * IsPlaying ends. Execute waits for a release of the back button or the filter, then Close hides
 * the dialog and destroys the cloned items. The controller owns the item list, and DestroyItem
 * frees it on Close or in OnDestroy, whichever comes first.
 */
namespace Samurai.App.Generic
{
	using System.Collections;
	using System.Collections.Generic;
	
	public class cPrefabControllerUIDetailDialog : aPrefabController
	{
		/// <summary>
		/// Vertical gap between stacked items in local units, and also the starting offset from the
		/// container's origin.
		/// </summary>
		private const int MERGIN = 10;

		private const float	ImageScale				= 1.2207031f;

		private UnityEngine.GameObject m_Container;
		private UnityEngine.GameObject m_ItemText;
		private UnityEngine.GameObject m_ItemImage;

		private Samurai.UI.cMbUIControlButton m_BackButton;
		private Samurai.UI.cMbUIControlButton m_FilterButton;

		/// <summary>
		/// One cloned item and its height. CreateItem halves the height in place during layout.
		/// </summary>
		private class cInfo
		{
			public UnityEngine.GameObject obj;
			public int					height;
		}

		/// <summary>
		/// Rewritten by Update on every frame, so it is true only on frames with a release. Execute
		/// polls it once per frame.
		/// </summary>
		private bool m_BackPress;

		private List<cInfo> m_Infos;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerUIDetailDialog(aSceneController parentScene)
            : base(parentScene)
		{

		}


		public IEnumerator Create(eLayer layer = eLayer.UI)
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			// Waits for the bundle, then instantiates its main object under this controller on the
			// given layer.
			cAssetBundle ab = rm.Load( "UI/Generic/UIDetailDialog", false );

			while( ab.IsLoading )
			{
				yield return null;
			}

			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			ab.Unload( false );
		}

		public IEnumerator Open(string msg)
		{
		    while (!IsInitialize)
		    {
		        yield return null;
		    }
			// The items are built before Show, so the dialog appears already filled.
			yield return cGameManager.StartCoroutine(this.CreateItem(msg));

			this.Show();
		    while (IsPlaying)
		    {
		        yield return null;
		    }
		}

		public IEnumerator Execute()
		{
			while( !this.m_BackPress )
			{
			    yield return null;
			}

			yield return cGameManager.StartCoroutine(this.Close());
		}

		public IEnumerator Close()
		{
			this.Hide();
		    while (IsPlaying)
		    {
		        yield return null;
		    }
			// Items are destroyed only after IsPlaying ends, so they stay in place while the hide
			// plays.
			this.DestroyItem();
		}

		private IEnumerator CreateImage(List<cInfo> infos, string msg)
		{
			msg = msg.Replace("<Image=\"", string.Empty);

			yield break;
		}

		private void CreateText(List<cInfo> infos, string msg)
		{
			// Empty segments, such as the text between two adjacent markers, add no item.
			if (string.IsNullOrEmpty(msg))
			{
				return;
			}
			cInfo info = new cInfo();

			// Cloned from the ItemText template, which CreateItem has activated so the clone
			// starts active. The label height is read right after the text is set.
			info.obj = UnityEngine.Object.Instantiate(m_ItemText) as UnityEngine.GameObject;
			UILabel label = info.obj.GetComponent<UILabel>();
			

			label.text = msg;
			info.height = label.height;

			infos.Add(info);
		}

		private IEnumerator CreateItem(string msg)
		{
				int pos = 0;
				int posImage;

				m_Infos = new List<cInfo>();

				// Templates are active only while cloning and are deactivated afterwards, so they
				// never show in the stack themselves.
				CSTransform.SetSafeActive(m_ItemImage, true);
				CSTransform.SetSafeActive(m_ItemText, true);

				while (true)
				{
					// For example, with AB<Image="x">CD the marker is found at 2 and AB becomes a
					// text item. The closing quote and bracket at 11 move pos to 13, and
					// <Image="x"> goes to CreateImage. The next pass finds no marker and adds CD.
					posImage = msg.IndexOf("<Image=", pos);
					if (posImage == -1)
					{
						// 画像が無い場合

						//  文字を生成
						this.CreateText(m_Infos, msg.Substring(pos));

						break;
					}
					else
					{
						//  文字を生成
						this.CreateText(m_Infos, msg.Substring(pos, (posImage - pos)));

						//  画像を生成
						int posEnd = msg.IndexOf("\">", posImage);
						// An unclosed marker and everything after it are kept as plain text, and
						// parsing stops.
						if (posEnd == -1)
						{
							this.CreateText(m_Infos, msg.Substring(posImage));
							break;
						}
						pos = posEnd + 2;
						yield return cGameManager.StartCoroutine(this.CreateImage(m_Infos, msg.Substring(posImage, pos - posImage)));
					}
				}

				//最後非表示にしていた文字だかアセットを非表示にする
				CSTransform.SetSafeActive(m_ItemImage, false);
				CSTransform.SetSafeActive(m_ItemText, false);
				
				
				// Items stack downward from MERGIN. Each item sits half its height below the
				// cursor, which then drops by the other half plus MERGIN. Heights 40 and 20 halve
				// to 20 and 10, giving y values of -10 and -50, and the cursor ends at -70.
				int height = MERGIN;
				foreach (var info in m_Infos)
				{
					info.obj.transform.localScale = UnityEngine.Vector3.one;

					// Halving changes the stored height, so this layout must run only once per
					// item list.
					info.height /= 2;

					// 親の設定
					info.obj.transform.parent = m_Container.gameObject.transform;


					// 座標の設定
					height -= info.height;
					info.obj.transform.localPosition = new UnityEngine.Vector3(0.0f, height, 0.0f);
					info.obj.transform.localScale = UnityEngine.Vector3.one;

					// 文字間の間隔
					height -= info.height + MERGIN;
				}
		}

		/// <summary>
		/// Finds the container, both item templates and both buttons by name, then calls ShowInit.
		/// </summary>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			this.m_Container = indexer.getGameObject("Container");
			this.m_ItemImage = indexer.getGameObject("ItemImage");
			this.m_ItemText = indexer.getGameObject("ItemText");

			this.m_BackButton = indexer.getGameObject("BackButton").GetComponent<Samurai.UI.cMbUIControlButton>();
			this.m_FilterButton = indexer.getGameObject("Filter").GetComponent<Samurai.UI.cMbUIControlButton>();

			this.ShowInit();
		}


		/// <summary>
        /// ゲームを生成する
        /// </summary>
        public override void Start()
        {
	        this.InitializeEnd();
        }


		/// <summary>
        /// 更新処理
        /// </summary>
        public override void Update()
        {
	        if( this.IsInitialize == false )
	        {
		        return;
	        }
	
	        if( this.IsPlaying == true )
	        {
		        return;
	        }

			// A release on the filter behind the dialog closes it the same way as the back button.
			this.m_BackPress = this.m_BackButton.State == eBtnState.Release ||
							   this.m_FilterButton.State == eBtnState.Release;
        }

		// -------------------------------------------------------

		private void DestroyItem()
		{
			// The null check and reset make a second call, such as OnDestroy after Close, do
			// nothing.
			if (m_Infos!=null)
			{
				foreach (var info in m_Infos)
				{
					UnityEngine.Object.Destroy(info.obj);
				}
				m_Infos=null;
			}
		}

		public override void OnDestroy()
		{
			this.DestroyItem();
		}
	}
}

/*
 * Shows a quest banner image in the UI layer. create is a coroutine: it loads and instantiates the
 * UIQuestImage prefab, then downloads the picture into the sprite found in Awake. ID and Tween let
 * the caller identify the banner and drive its in/out animation.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIQuestImage : aPrefabController
	{
		private UI2DSprite m_Image;
		private cUIAtlas m_Atlas;
		private Samurai.UI.cMbUIInOutAnimationTween m_Tween;
		private int m_ID;
		public cPrefabControllerHomeUIQuestImage( aSceneController parentScene ) : base( parentScene ) {}

		public int ID
		{
			get
			{
				return m_ID;
			}
		}

		public Samurai.UI.cMbUIInOutAnimationTween Tween
		{
			get
			{
				return m_Tween;
			}
		}

		public IEnumerator create( int id )
		{
			m_ID = id;

			cResourceManager rm = ParentScene.ResourceManager;

			// プレハブの読み込みです
			cAssetBundle prefab_data_bundle = rm.Load( "UI/Home/UIQuestImage", false );
			while( prefab_data_bundle.IsLoading )
			{
				yield return null;
			}
			// m_Image is assigned in Awake, so the download below must come after the prefab has
			// been instantiated.
			rm.InstantiatePrefabUI( prefab_data_bundle.Object, this, eLayer.UI, string.Empty);
			// The bundle is unloaded with false as soon as the instance exists.
			prefab_data_bundle.Unload( false );

			// The text key is built from the id padded to four digits (id 7 gives
			// PointQuestImage0007), and the text found under that key is used as the image file
			// name.
			string filename = Text.Get("PointQuestImage" + string.Format("{0:0000}",id));

			yield return Common.cOfficialInfomation.DownLoadWebImage( m_Image, filename, true );
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer base_control = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Image = base_control.getGameObject("Image").GetComponent<UI2DSprite>();
			m_Tween = Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();
			ShowInit();
		}
		public override void Start()
		{
			InitializeEnd();
		}
		public override void Update()
		{
			// 初期化を待ち
			if(!IsInitialize){ return; }
			// 表示前
			if(IsPlaying){ return; }
		}

	}
}

/*
 * Shows a banner button for the ninja shop: Create loads and instantiates the button prefab, then
 * downloads a numbered banner image into it. Update refreshes Press every frame once
 * initialization and animations are done. Duplicate makes further copies from an existing instance
 * without loading the bundle again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Common;

using Samurai.Network;

namespace Samurai.App.HomeMain
{
	public class cPrefabControllerHomeMainUIShinobiShopButton : aPrefabController
	{
		#region Class, Enum
		#endregion //Class, Enum
		
		#region Public, Member
		public bool	Press { get { return m_Press; } }
		#endregion //Public, Member

		#region Private, Member
		private cMbUIControlButton m_Button;
		private UI2DSprite m_Banner;
		private bool m_Press;
		#endregion //Private, Member

		#region Protected, Member
		public cPrefabControllerHomeMainUIShinobiShopButton( aSceneController parentScene ) : base( parentScene ){}
		#endregion //Protected, Member

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent< cMbUIControlIndexer >();
			m_Button	    = indexer.getComponent< cMbUIControlButton >( "Button" );
			m_Banner        = indexer.getComponent< UI2DSprite >( "Banner" );

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// 再生中は待ち
			if( !IsInitialize ){ return; }
			if( IsPlaying ){ return; }

			// Recomputed every frame, so Press is true only on frames where the button is in its
			// Release state.
			m_Press		= ( m_Button.State == eBtnState.Release ); 
		}

		/// <summary>
		/// The banner file name is "ss" followed by no padded to four digits, so no = 7 gives
		/// "ss0007.png". The sprite is cleared first, so no image is shown until the download
		/// coroutine completes.
		/// </summary>
		public IEnumerator Create(int no = 0, eLayer layer = eLayer.UI)
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/HomeMain/UIShinobiShopButton" );
			while( ab.IsLoading ){ yield return null; }
			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			ab.Unload();
			string filename = string.Format("ss{0:0000}.png", no);
			m_Banner.sprite2D = null;
            yield return cGameManager.StartCoroutine(cOfficialInfomation.DownLoadWebImage(m_Banner,filename));
		}

		/// <summary>
		/// Instantiates this controller's existing Object into a new controller, skipping the
		/// bundle load and the banner download that Create performs.
		/// </summary>
		public cPrefabControllerHomeMainUIShinobiShopButton Duplicate( eLayer layer = eLayer.UI )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			var obj = new cPrefabControllerHomeMainUIShinobiShopButton( ParentScene );
			rm.InstantiatePrefabUI( this.Object, obj, layer, string.Empty );
			return obj;
		}

	}//class cPrefabControllerHomeMainUIShinobiShopButton
}

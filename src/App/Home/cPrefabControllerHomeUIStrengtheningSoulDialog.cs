/*
 * Shows a dialog for an item the player received, with the item's thumbnail and a text line built
 * from the item's name and count. Create loads the thumbnail and the dialog prefab in parallel,
 * then places the thumbnail under the icon parent. Execute shows the dialog and waits until Update
 * reports a close tap or the back button. It then hides the dialog and releases the thumbnail
 * atlas. Create must finish before Execute.
 */
using System.Collections;

using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIStrengtheningSoulDialog : aPrefabController
	{
		private cMbUIControlButton	m_Close;
		private GameObject			m_IconParent;
		private UILabel				m_Detail;
		private bool				m_IsClose;
		private cPrefabControllerCommonItemThumb m_ItemThumb;
		
		public cPrefabControllerHomeUIStrengtheningSoulDialog( aSceneController parentScene ) : base( parentScene )
		{
		}
		
		
		// MonoBehaviour.t.
		public override void Awake()
		{
			cMbUIControlIndexer	indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Close		= indexer.getComponent<cMbUIControlButton>( "Close" );
			m_IconParent= indexer.getGameObject( "IconParent" );
			m_Detail	= indexer.getComponent<UILabel>( "Detail" );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if( IsInitialize == false ) return;
			
			if( IsPlaying == true ) return;
			
			m_IsClose = this.m_Close.SafeCheckTap() || this.BackButton;
		}
		
		// 作成.
		public IEnumerator Create( cItem item )
		{
			// このクラスが直接プレハブ持ってないので自分でRetain使わず黙っていい
			cResourceManager rm = this.ParentScene.ResourceManager;
			
			System.Collections.ArrayList corList = new System.Collections.ArrayList();
			m_ItemThumb = new cPrefabControllerCommonItemThumb( this.ParentScene );
			// The thumbnail creation and the bundle load are pooled in one list and stepped
			// together until cCoroutine.Run reports none still running.
			cCoroutine.Pool( m_ItemThumb.create( eLayer.UI_Over, 1.0f ), corList );
			
			cAssetBundle ab = rm.Load( "UI/Home/UIStrengtheningSoulDialog" );
			cCoroutine.Pool( cCoroutine.IsLoading( ab, false ), corList );
			while( cCoroutine.Run( corList ) ) yield return null;
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
 			ab.Unload( false );
			
			m_ItemThumb.setItem( item, eItemThumbType.None );
			// The atlas is loaded only after setItem, once the thumbnail knows which item it
			// shows.
			yield return m_ItemThumb.loadAtlas();
			m_ItemThumb.setButtonMode( eBtnInputMode.NoInput );
			// Parenting with zero position and unit scale places the thumbnail exactly on the icon
			// anchor at its own size.
			m_ItemThumb.Object.transform.parent = m_IconParent.transform;
			m_ItemThumb.Object.transform.localPosition = Vector3.zero;
			m_ItemThumb.Object.transform.localScale = Vector3.one;
			m_Detail.text = string.Format( Text.Get( "SynthesisGetSoul" ), item.Name, item.Count );
		}
		
		// エントリーのメイン.
		public IEnumerator Execute()
		{
			// 生成待ち.
			while( IsInitialize == false ) yield return null;
			// 表示.
			Show();
			// The thumbnail is shown separately because it is its own controller, not part of the
			// dialog prefab.
			m_ItemThumb.Show();
			// 表示演出待ち.
			while( IsPlaying ) yield return null;
			while( true )
			{
				if( m_IsClose ) break;
				yield return null;
			}		

			Hide();
			while( this.Object.activeSelf ) yield return null;

			if( m_ItemThumb != null )
			{
				yield return m_ItemThumb.releaseAtlas();
				m_ItemThumb = null;
			}
		}
	}
}

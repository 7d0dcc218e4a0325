/*
 * Shows a command-name cut-in for a PvP samurai. Awake binds the name label, the icon parent and
 * the Animation. Create attaches a hex icon object as a child controller under the icon parent,
 * and SetData fills the label and icon from command data. Play activates the object and restarts
 * its animation. Create should run before SetData, because SetData skips the icon when none is
 * attached.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// PvPで侍のコマンド名を出すカットイン
	/// </summary>
	public class cPrefabControllerBattleUIPvPBattleSamuraiCommand : aPrefabController
	{
		private bool			m_isEnemy;
		private cPrefabControllerCommonUIHexIcon	m_HexIcon;

		private UILabel			m_Name;
		private GameObject		m_IconParent;
		private Animation		m_Animation;

		public cPrefabControllerBattleUIPvPBattleSamuraiCommand( aSceneController parentScene ) : base( parentScene )
		{
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if( indexer != null )
			{
				m_Name			= indexer.getComponent<UILabel>( "Name" );
				m_IconParent	= indexer.getGameObject( "IconParent" );
			}
			m_Animation = Object.GetComponent<Animation>();
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
		}

		/// <summary>
		/// コマンドアイコンを貼り付ける
		/// </summary>
		public void Create( bool isEnemy, GameObject hexIconObject )
		{
			m_isEnemy = isEnemy;
			if( hexIconObject == null )
			{
				return;
			}
			m_HexIcon = new cPrefabControllerCommonUIHexIcon( ParentScene );
			ParentScene.ResourceManager.AttachPrefabUI( hexIconObject, m_HexIcon, eLayer.UI );
			// Falls back to this cut-in's own object when the prefab has no IconParent, then
			// zeroes the local position so the icon sits at the parent's origin.
			m_HexIcon.setRootObject( ( m_IconParent != null ) ? m_IconParent : Object );
			m_HexIcon.Object.transform.localPosition = Vector3.zero;
			AddChildPrefabController( m_HexIcon );
		}

		public void SetData( cCommandActionData data )
		{
			if( data == null )
			{
				return;
			}
			if( m_Name != null )
			{
				m_Name.text = data.Name;
			}
			if( m_HexIcon != null )
			{
				// The samurai argument is null cast to cSamurai, which selects the overload that
				// takes a samurai.
				m_HexIcon.setIconData( data, (cSamurai)null, false, false );
			}
		}

		public void Play()
		{
			CSTransform.SetSafeActive( Object, true );
			if( m_Animation != null )
			{
				// Rewinding before Play makes each call restart the clip from its beginning.
				m_Animation.Rewind();
				m_Animation.Play();
			}
		}
	}
}

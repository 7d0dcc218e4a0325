/*
 * Shows a PvP skill-name cut-in. Create builds a skill icon from the given base object, places it
 * under IconParent and then hides the whole cut-in. SetData fills the name, tints the frame by
 * element and sets the icon, and Play shows the cut-in and plays its animation. Play does not
 * rewind, so callers use RewindAnim separately and can poll IsPlayingAnim to see when the clip has
 * ended.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// PvPで侍スキル発動時に出すスキル名のカットイン
	/// </summary>
	public class cPrefabControllerBattleUIPvPBattleSkillCutIn : aPrefabController
	{
		private bool			m_isEnemy;
		private UnityEngine.Object	m_SkillIconBaseObject;
		private cPrefabControllerCommonUISkillIcon	m_SkillIcon;

		private UILabel			m_Name;
		private UISprite		m_Frame;
		private GameObject		m_IconParent;
		private Animation		m_Animation;

		public cPrefabControllerBattleUIPvPBattleSkillCutIn( aSceneController parentScene ) : base( parentScene )
		{
		}

		public bool IsPlayingAnim
		{
			// Returns false when the object has no Animation component.
			get { return m_Animation != null && m_Animation.isPlaying; }
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if( indexer != null )
			{
				m_Name			= indexer.getComponent<UILabel>( "Name" );
				m_Frame			= indexer.getComponent<UISprite>( "Frame" );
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
		/// スキルアイコンを作り、カットインを隠しておく
		/// </summary>
		public void Create( bool isEnemy, UnityEngine.Object skillIconBaseObject )
		{
			m_isEnemy				= isEnemy;
			m_SkillIconBaseObject	= skillIconBaseObject;

			// With no base object no icon is built, and SetData then sets only the name and the
			// frame.
			if( m_SkillIconBaseObject != null )
			{
				m_SkillIcon = new cPrefabControllerCommonUISkillIcon( ParentScene );
				ParentScene.ResourceManager.InstantiatePrefabUI( m_SkillIconBaseObject, m_SkillIcon, eLayer.UI, string.Empty );
				m_SkillIcon.setRootObject( ( m_IconParent != null ) ? m_IconParent : Object );
				m_SkillIcon.Object.transform.localPosition = Vector3.zero;
				AddChildPrefabController( m_SkillIcon );
			}
			// Hidden right after creation; Play makes it visible again.
			CSTransform.SetSafeActive( Object, false );
		}

		public void SetData( cSamuraiSkillData data, eElement element )
		{
			if( data == null )
			{
				return;
			}
			if( m_Name != null )
			{
				m_Name.text = data.Name;
			}
			if( m_Frame != null )
			{
				// The frame tint comes from the element passed in, not from the skill data.
				m_Frame.color = cBattleUIUtility.GetElementColorBackground( element );
			}
			if( m_SkillIcon != null )
			{
				m_SkillIcon.setIcon( data );
			}
		}

		public void Play()
		{
			CSTransform.SetSafeActive( Object, true );
			if( m_Animation != null )
			{
				// No rewind happens here; RewindAnim is the separate step for starting over.
				m_Animation.Play();
			}
		}

		public void RewindAnim()
		{
			if( m_Animation != null )
			{
				m_Animation.Rewind();
			}
		}
	}
}

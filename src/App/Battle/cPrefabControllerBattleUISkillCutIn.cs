/*
 * Shows a skill-name cut-in above the party display for a fixed time and then hides it by itself.
 * The constructor stores the samurai, skill name and parent transform. Create loads the UI/Battle
 * directory bundle, instantiates the UISkillCutIn asset and moves it under that parent. Awake
 * binds the label, frame and icon parent, then applies the stored name and element colour. Each
 * Show restarts a 1.2-second countdown that Update advances while IsPlaying is false, and IsShow_
 * turns false when the countdown runs out.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 侍スキル発動時に部隊表示の上に出すスキル名のカットイン
	/// </summary>
	public class cPrefabControllerBattleUISkillCutIn : aPrefabController
	{
		/// <summary>
		/// Asset name used both in the preload list and for the lookup inside the loaded directory.
		/// </summary>
		private const string	PrefabName	= "UISkillCutIn";
		/// <summary>
		/// Seconds the cut-in stays up after Show before Update hides it.
		/// </summary>
		private const float		PlayTime	= 1.2f;

		private cSamurai		m_Samurai;
		private string			m_SkillName;
		private Transform		m_ParentTransform;

		private UILabel			m_Name;
		private UISprite		m_Frame;
		private GameObject		m_IconParent;
		private float			m_PlayTime;
		private bool			m_isShowing;

		public cPrefabControllerBattleUISkillCutIn( aSceneController parentScene, cSamurai samurai, string skillName, Transform parentTransform )
			: base( parentScene )
		{
			m_Samurai			= samurai;
			m_SkillName			= skillName;
			m_ParentTransform	= parentTransform;
		}

		/// <summary>
		/// 読み込むアセット名
		/// </summary>
		public static string[] GetLoadAsset()
		{
			// Gives callers a list of exactly one asset to preload.
			return new string[] { PrefabName };
		}

		/// <summary>
		/// 表示中か（表示時間で判定）
		/// </summary>
		public bool IsShow_
		{
			get { return m_isShowing; }
		}

		public IEnumerator Create()
		{
			var rm = ParentScene.ResourceManager;
			// Loading runs in two stages, first the directory bundle and then the named asset
			// inside it, each checked once per frame.
			var ab = rm.LoadDirectory( "UI/Battle", false );
			while( ab.IsLoading )
			{
				yield return null;
			}
			ab.LoadAssetAsync( PrefabName );
			while( ab.IsLoadingAssets )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.GetObjectFromName( PrefabName ), this, eLayer.UI );
			ab.Unload( false );

			// Moves the new object under the constructor's parent at that parent's origin; with no
			// parent it stays where InstantiatePrefabUI put it.
			if( m_ParentTransform != null && Object != null )
			{
				Object.transform.parent = m_ParentTransform;
				Object.transform.localPosition = Vector3.zero;
			}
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
			// The name and colour from the constructor are applied here, after the label and frame
			// are bound.
			setName( m_SkillName );
			if( m_Samurai != null )
			{
				setColor( m_Samurai.Element );
			}
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			// The countdown pauses while IsPlaying is true.
			if( IsPlaying )
			{
				return;
			}
			if( !m_isShowing )
			{
				return;
			}
			// At 60 fps, about 72 frames after Show m_PlayTime reaches 1.2, the flag clears and
			// Hide runs once.
			m_PlayTime += Time.deltaTime;
			if( m_PlayTime >= PlayTime )
			{
				m_isShowing = false;
				Hide( 0.0f );
			}
		}

		public override void Show( float delay = 0.0f )
		{
			base.Show( delay );
			// Calling Show again while visible restarts the countdown from zero.
			m_PlayTime	= 0.0f;
			m_isShowing	= true;
		}

		public void SetSkillIcon( cPrefabControllerCommonUISkillIcon icon )
		{
			if( icon == null || icon.Object == null )
			{
				return;
			}
			// Reparents an icon built elsewhere; an icon without an object is ignored.
			icon.setRootObject( ( m_IconParent != null ) ? m_IconParent : Object );
			icon.Object.transform.localPosition = Vector3.zero;
		}

		public void setName( string name )
		{
			m_SkillName = name;
			if( m_Name != null )
			{
				m_Name.text = name;
			}
		}

		public void setColor( eElement element )
		{
			if( m_Frame != null )
			{
				m_Frame.color = cBattleUIUtility.GetElementColorBackground( element );
			}
		}
	}
}

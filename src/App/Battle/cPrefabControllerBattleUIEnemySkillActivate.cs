/*
 * Shows an enemy skill-name banner for three seconds. create loads the prefab from the UI/Battle
 * directory bundle, binds it to this controller and fetches the label and background. play or
 * execute then set the name, show the banner and start a countdown. Update decrements the
 * countdown by frame time and deactivates the object once it reaches zero. execute also waits for
 * that moment.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIEnemySkillActivate : aPrefabController
	{
		const float PLAYTIME_S = 3.0f;

		UILabel m_skillName;
		UISprite m_skillBG;

		/// <summary>
		/// Seconds of display remaining. At zero or below, Update leaves the object alone.
		/// </summary>
		float m_playTime_s;

		public cPrefabControllerBattleUIEnemySkillActivate( aSceneController parentScene )
			: base( parentScene )
		{
		}

		public override void Awake()
		{
			ShowInit();
			m_Hide = false;
		}

        public System.Collections.IEnumerator create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            string prefabName = "UIEnemySkillActivate";
            cAssetBundle AssetBundle = rm.LoadDirectory("UI/Battle");
            while (AssetBundle.IsLoading)
            {
                yield return null;
            }
            AssetBundle.LoadAssetAsync(new string[]{ prefabName });
            while (AssetBundle.IsLoadingAssets)
            {
                yield return null;
            }

            ParentScene.ResourceManager.InstantiatePrefabUI(AssetBundle.GetObjectFromName(prefabName), this);

            // Runs right after instantiation because its lookups go through Object.
            SetupOnCreate();

			AssetBundle.Unload( false );
		}

        public void SetupOnCreate()
        {
            cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_skillName = Indexer.getGameObject("SkillName").GetComponent<UILabel>();
            m_skillBG   = Indexer.getComponent<UISprite>("SkillBG");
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
			if( IsPlaying )
			{
				return;
			}

			if( m_playTime_s > 0.0f )
			{
				m_playTime_s -= Time.deltaTime;
				// The object stays active while time remains and is switched off on the frame the
				// countdown crosses zero; for example, 0.01 left with a 0.016 frame turns it off.
				CSTransform.SetSafeActive( Object, (m_playTime_s > 0.0f) );
			}
		}

		/// <summary>
		/// Shows the banner and waits for the timer to run out.
		/// </summary>
		public IEnumerator execute( string skillName )
		{
			SetSkillName( skillName );
			Show();

			m_playTime_s = PLAYTIME_S;
			while( m_playTime_s > 0.0f )
			{
				yield return null;
			}
		}

		public void play( string skillName )
		{
			SetSkillName( skillName );
			Show();

			m_playTime_s = PLAYTIME_S;
		}

		public override void Show( float delay = 0.0f )
		{
			base.Show( delay );
		}

		public override void OnDestroy()
		{
		}

		public void SetSkillName( string skillName )
		{
			// Before create has run there is no label, and the name is dropped.
			if( m_skillName == null )
			{
				return;
			}

			m_skillName.text = skillName;
			// Refreshes the background's anchors after the text changes.
			m_skillBG.UpdateAnchors();
		}
	}
}

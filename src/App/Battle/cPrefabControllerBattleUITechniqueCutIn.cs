/*
 * Shows a technique-name cut-in built from an already loaded prefab and reports when it has been
 * up for about a second. CreateFromObject stores the samurai and text, clones the source object
 * under the UI root and attaches the clone to this controller. Awake then writes the text into
 * Name and tints Frame by the samurai's element. Show starts the timer, which Update advances
 * while IsPlaying is false until IsFinished becomes true.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 侍の技名カットイン
	/// </summary>
	public class cPrefabControllerBattleUITechniqueCutIn : aPrefabController
	{
		private const float		TIME_MAX	= 1.0f;

		private cSamurai		m_Samurai;
		private string			m_Text;
		private float			m_Timer;
		private bool			m_Started;
		private bool			m_Finished;

		public cPrefabControllerBattleUITechniqueCutIn( aSceneController parentScene ) : base( parentScene )
		{
		}

		public bool IsFinished
		{
			get { return m_Finished; }
		}

		/// <summary>
		/// プレハブから生成
		/// </summary>
		public IEnumerator CreateFromObject( GameObject src, cSamurai samurai, string text )
		{
			m_Samurai	= samurai;
			m_Text		= text;

			// A copy is instantiated so the source object itself is not changed.
			GameObject cutInObject = GameObject.Instantiate( src ) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( cutInObject, cUtility.GetRoot( eLayer.UI ) );
			ParentScene.ResourceManager.AttachPrefabUI( cutInObject, this, eLayer.UI );
			// All the work is done at once; being an iterator lets callers yield on it like the
			// loading Create methods.
			yield break;
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if( indexer != null )
			{
				UILabel label = indexer.getComponent<UILabel>( "Name" );
				if( label != null )
				{
					label.text = m_Text;
				}
				UISprite frame = indexer.getComponent<UISprite>( "Frame" );
				if( frame != null && m_Samurai != null )
				{
					frame.color = cBattleUIUtility.GetElementColorBackground( m_Samurai.Element );
				}
			}
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Show( float delay = 0.0f )
		{
			base.Show( delay );
			// Only the started flag is set; m_Timer and m_Finished are not reset here.
			m_Started = true;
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
			if( !m_Started || m_Finished )
			{
				return;
			}
			// The check comes before the increment, so IsFinished turns true one frame after the
			// timer passes TIME_MAX, about 61 frames at 60 fps.
			if( m_Timer >= TIME_MAX )
			{
				m_Finished = true;
			}
			m_Timer += Time.deltaTime;
		}
	}
}

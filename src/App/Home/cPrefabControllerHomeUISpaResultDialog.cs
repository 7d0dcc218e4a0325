/*
 * Shows the result of a spa visit for one kunoichi and samurai pair: both thumbnails, plus a bond
 * gauge with level labels that counts up from an old bond value to a new one. The caller runs
 * create, which loads both thumbnail atlases and the dialog prefab, whose Awake binds the widgets.
 * The caller then calls the public setIntimacy to start the count. Each Update advances the shown
 * value by a fixed step, redraws it through the private setIntimacy, and records whether close or
 * back was pressed. OnDestroy releases the atlases that create loaded.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaResultDialog : aPrefabController
	{
		//-------------------------------------------
		// UIの制御
		//-------------------------------------------
		Samurai.UI.cMbUIControlIndexer				m_Indexer		= null;
		Samurai.UI.cMbUIControlButton				m_CloseButton	= null;
		/// <summary>
		/// Recomputed on every Update frame, so it is true only on a frame where the close button
		/// reports Release or the back button is pressed.
		/// </summary>
		bool										m_pressOK		= false;
		public bool isPressOK
		{
			get
			{
				return m_pressOK;
			}
		}

		//-------------------------------------------
		// パラメータ表示
		//-------------------------------------------
		App.Common.cKunoichiData					m_KunoichiData	= null;
		App.Common.cSamuraiData						m_SamuraiData	= null;
		UISprite									m_KunoichiBack	= null;
		UISprite									m_KunoichiThumb	= null;
		UISprite									m_SamuraiBack	= null;
		UISprite									m_SamuraiThumb	= null;
		UILabel										m_Level			= null;
		UILabel										m_LevelMax		= null;
		/// <summary>
		/// The value currently drawn; Update moves it toward m_IntimacyNew by m_IntimacyAdd each
		/// frame.
		/// </summary>
		int											m_IntimacyOld	= 0;
		int											m_IntimacyNew	= 0;
		int											m_IntimacyAdd	= 0;
		/// <summary>
		/// The highest level this pair can reach, set in create. It stays 0 if the player has no
		/// matching kunoichi, and then every value draws as a full gauge.
		/// </summary>
		int											m_IntimacyLevelMax	= 0;
		Samurai.UI.cMbUIParallelogramSprite			m_Gauge			= null;



		public cPrefabControllerHomeUISpaResultDialog( aSceneController parentScene ) : base(parentScene)
		{
		}



		//========================================================================
		//			関数
		//========================================================================		
		//------------------------------------------------------------------------
		// 呼ばれるタイミングメソッド
		//------------------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_CloseButton	= m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("CloseButton");
			
			//----	プロフィール	----//
			m_KunoichiBack	= m_Indexer.getGameObject( "Kunoichi"		).GetComponent<UISprite>();
			m_KunoichiThumb	= m_Indexer.getGameObject( "KunoichiThumb"	).GetComponent<UISprite>();
			m_SamuraiBack	= m_Indexer.getGameObject( "Samurai"		).GetComponent<UISprite>();
			m_SamuraiThumb	= m_Indexer.getGameObject( "SamuraiThumb"	).GetComponent<UISprite>();
			m_Level			= m_Indexer.getGameObject( "Level"			).GetComponent<UILabel>();
			m_LevelMax		= m_Indexer.getGameObject( "LevelMax"		).GetComponent<UILabel>();
			m_Gauge			= m_Indexer.getGameObject( "Gauge" ).GetComponent<Samurai.UI.cMbUIParallelogramSprite>();

			ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if( IsInitialize == false ) return;
			
			// Input and the count-up both pause while IsPlaying is set.
			if( IsPlaying == true ) return;
			
			m_pressOK = (m_CloseButton.State == eBtnState.Release) || this.BackButton;
			
			// Nothing animates when the new value is not above the old one, so the gauge stays
			// where the public setIntimacy drew it. Example: old 100 and new 285 give a step of 3;
			// after 62 frames, 100 + 186 = 286 passes 285, so that last frame is clamped to
			// exactly 285.
			if( IsShow && m_IntimacyOld < m_IntimacyNew )
			{
				m_IntimacyOld += m_IntimacyAdd;
				if( m_IntimacyOld > m_IntimacyNew )
				{
					m_IntimacyOld = m_IntimacyNew;
				}
				setIntimacy( m_IntimacyOld );
			}
		}	
		
		public override void OnDestroy( )
		{
			// サムネイルアトラス解放
			if( m_KunoichiData != null )
			{
				m_KunoichiData.releaseThumbAtlas();
			}
			if( m_SamuraiData != null )
			{
				m_SamuraiData.releaseThumbAtlas();
			}
		}
		
		//------------------------------------------------------------------------
		// Createメソッド
		//------------------------------------------------------------------------	
		public IEnumerator create( App.Common.eKunoichi kuno, App.Common.eSamurai sam )
		{
			eLayer layer = eLayer.Generic;
			// 共通Root生成
			if( cUtility.GetRoot(layer) == null )
			{
				yield return cGameManager.StartCoroutine (cUtility.CreateRoot (layer));
			}
			
			m_KunoichiData = GameManager.ParamManager.getKunoichiData( kuno );
			m_SamuraiData  = GameManager.ParamManager.getSamuraiData( sam );
			
			// サムネイルアトラス生成
			yield return m_KunoichiData.loadThumbAtlas();
			yield return m_SamuraiData.loadThumbAtlas();
			
			// ウィンドウトップPrefab生成
			cAssetBundle ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaResultDialog" );

			while( ab.IsLoading )
			{
				yield return null;
			}


 			
			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, layer );
			ab.Unload( false );
			
			// パラメータ設定
			m_KunoichiThumb.atlas = m_KunoichiData.ThumbAtlasAsset.UIAtlas;
			m_SamuraiThumb.atlas  = m_SamuraiData.ThumbAtlasAsset.UIAtlas;
			// Both sprites use the same sprite name, each looked up in its own atlas.
			m_KunoichiThumb.spriteName =
			m_SamuraiThumb.spriteName = "thumbnail";
			m_KunoichiBack.color = m_KunoichiData.Color2;
			m_SamuraiBack.color = App.Common.cPrefabControllerCommonSamuraiThumb.getBaseColor(m_SamuraiData.Element);
			
			App.Common.cKunoichi kunoichi = GameManager.ParamManager.Player.findKunoichi( kuno );
			// If the player does not own this kunoichi, m_IntimacyLevelMax keeps its current
			// value, which is 0 on a fresh dialog.
			if( kunoichi != null )
			{
				m_IntimacyLevelMax = kunoichi.GetIntimacyLevelMax( sam );
			}
		}


		//------------------------------------------------------------------------
		/// <summary>
		/// 絆量設定
		/// </summary>
		//------------------------------------------------------------------------
		public void setIntimacy( int intimacyOld, int intimacyNew )
		{
			m_IntimacyOld = intimacyOld;
			m_IntimacyNew = intimacyNew;
			m_IntimacyAdd = 0;
			if( m_IntimacyNew != m_IntimacyOld )
			{
				m_IntimacyAdd = (m_IntimacyNew - m_IntimacyOld) / 60;
				if( m_IntimacyAdd <= 0 ) m_IntimacyAdd = 1;
			}
			// Draws the starting value at once instead of waiting for the next Update.
			setIntimacy( m_IntimacyOld );
		}

		/// <summary>
		/// Draws one bond value. It looks up the level band the value falls in, fills the gauge
		/// with the value's fraction of that band, and writes the level labels.
		/// </summary>
		private void setIntimacy( int intimacy )
		{
			App.Common.cIntimateData intimate = GameManager.ParamManager.getIntimateDataFromNum((uint)intimacy);
			int level = intimate.Level;
			if (level >= m_IntimacyLevelMax)
			{
				// At or above the cap, the gauge is full and the shown level is clamped to the
				// cap.
				m_Gauge.power = 1f;
				level = m_IntimacyLevelMax;
			}
			else
			{
				// Example: a band from 100 to 300 with a value of 150 gives (150 - 100) / (300 -
				// 100) = 0.25.
				float intimacyMin = intimacy - intimate.IntimateValueMin;
				float intimacyMax = intimate.IntimateValueMax - intimate.IntimateValueMin;
				m_Gauge.power = intimacyMin / intimacyMax;
			}
			
			string levelText = null;
			string levelMax  = null;
            // When the cap reaches the cooperate threshold, the max label uses the Ex text instead
            // of a number. The level label also reads as that Ex text once the level is at or past
            // both KunoichiIntimacyLevelMax and the cap.
            if (m_IntimacyLevelMax >= GameManager.ParamManager.KunoichiIntimacyLevelMax_Cooperate)
            {
                // 最大合体レベルまで行ってる場合
                levelMax = Text.Get("HomeSpaIntimacyLevelEx");
                if (level < GameManager.ParamManager.KunoichiIntimacyLevelMax)
                {
                    levelText = level.ToString();
                }
                else
                {
                    levelText = level >= m_IntimacyLevelMax ? levelMax : level.ToString();
                }
            }
			else
			{
				levelMax  = m_IntimacyLevelMax.ToString();
				levelText = level.ToString();
			}
			m_Level.text = string.Format( Text.Get( "HomeSpaIntimacyLevel"    ), levelText );
            // The max label is emptied once the shown level reaches the cooperate threshold.
            m_LevelMax.text = level >= GameManager.ParamManager.KunoichiIntimacyLevelMax_Cooperate ?
                              string.Empty : string.Format(Text.Get("HomeSpaIntimacyLevelMax"), levelMax);
		}
	}
}

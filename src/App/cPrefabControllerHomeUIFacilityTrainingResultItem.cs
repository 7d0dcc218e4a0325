/*
 * Shows one samurai's training result: a thumbnail, a level label, an experience gauge that fills
 * from the old to the new experience, the experience gained and, if a level was passed, a level-up
 * marker. SetData must come first, because SetOldExp reads the samurai's current level and
 * experience to work out the gauge range. StartAnim then runs the animation coroutine that uses
 * those values, and StopAnim sets a flag that makes a running animation jump to its end.
 */
using System;
using System.Collections;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App
{
	namespace Home
	{
		public class cPrefabControllerHomeUIFacilityTrainingResultItem : aPrefabController
		{
			private cMbUIControlIndexer m_Indexer;
			
			private cSamurai m_Samurai;
			
			/// <summary>
			/// The samurai whose thumbnail atlas was actually loaded, so ReleaseIcon releases only
			/// that one.
			/// </summary>
			private cSamurai m_ThumbSam;
			
			private bool m_LoadingThum;
			
			/// <summary>
			/// m_exp is the experience currently drawn on the gauge and m_expnew the value it stops
			/// at. m_expmin and m_expmax are the experience totals that bound the displayed level.
			/// </summary>
			private int m_exp;
			private int m_expold;
			private int m_expnew;
			private int m_expup;
			private int m_levold = 1;
			private int m_levnew = 1;
			private int m_expmin;
			private int m_expmax = 100;
			private bool m_levup;
			private bool m_RqAbort;


			public cPrefabControllerHomeUIFacilityTrainingResultItem( aSceneController parentScene ) : base( parentScene ){}
			
			public override void Awake()
			{
				m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
				ShowInit();
			}

			public override void Start()
			{
				InitializeEnd();
			}

			public override void Update()
			{
				// まだ初期化中。
				if ( !IsInitialize )
					return;
							
				// まだ遷移中。
				if ( IsPlaying )
					return;
			}
			
			public void SetData(cSamurai sam)
			{
				m_Samurai = sam;
				cGameManager.StartCoroutine( LoadIcon() );
			}
			
			/// <summary>
			/// The table gives min for the level before the current one and max for the current
			/// one. If the old experience is below min, the gauge is shown for the previous level
			/// instead. Example: at level 5 with table values 300, 400 and 500 for levels 3, 4 and
			/// 5, and old experience 350, the range 400..500 becomes 300..400. The gauge then runs
			/// from 350 to 400, and the label goes from 4 to 5.
			/// </summary>
			public void SetOldExp(int expold)
			{
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				int expnew = m_Samurai.Exp;
				
				m_levup = false;
				m_levnew = m_Samurai.Level;
				m_levold = m_levnew;
				
				m_exp = m_expold = expold;
				// The gain shown in the expup label is taken before any level adjustment.
				m_expup = expnew - m_expold;
				m_expnew = expnew;
				
				m_expmin = param.ExpTable.getSamuraiExpFromLevel(m_levold-1, m_Samurai.Rare, m_Samurai.SamuraiPartsLevel);
				m_expmax = param.ExpTable.getSamuraiExpFromLevel(m_levold, m_Samurai.Rare, m_Samurai.SamuraiPartsLevel);
				
				//もしexpが最低値未満だったら
				//失われた時のアンチ処理
				if( m_exp <  m_expmin )
				{
					m_expmax = m_expmin;
					m_expnew = m_expmax;
					
					// １レベル過去に戻す
					m_levold--;
					
					m_expmin = param.ExpTable.getSamuraiExpFromLevel(m_levold-1, m_Samurai.Rare, m_Samurai.SamuraiPartsLevel);

					m_levup = true;

					// １レベル過去に戻したことにより、expが規定以下になる場合があったらガード
					if( m_exp < m_expmin )
					{
						// Only one level is stepped back, so old experience still below that
						// level's start is raised to it.
						m_exp = m_expmin;
					}
				}

			}
			
			private IEnumerator Anim()
			{
				showexp(false);
				showlevup(false);
				
				float val=0f;
		
				// 侍のレベルテキスト表示。
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "leveltxt",( UILabel lavel )=>{
					lavel.text = string.Format( Text.Get("HomeTrainingLevelFormat"), (int)m_levold );
				} );
				
				// 何回かに分けて加算。アニメーションっぽく見せる。
				int dlt = (m_expmax - m_expmin) / 60;
				// Each step is a sixtieth of the level's range and at least 1, so a range of 100
				// adds 1 per frame and a range of 600 adds 10.
				if ( dlt == 0 ) dlt = 1;
				
				while (true) {
					if (m_RqAbort) break;
					
					//まずはゲージの増減
					if ( m_expmax - m_expmin > 0 )
						val = (float)(m_exp - m_expmin)/(float)(m_expmax - m_expmin);
					
					// With a zero-width range the fraction is not recomputed, so the gauge keeps
					// its last value, which is 0 at first.
					updateGa(val);
					
					yield return null;
					
					// 経験値を指定量ずつ加算して、レベルが書き換わるタイミングを演出する。
					m_exp += dlt;
					if (m_exp >= m_expnew) break;
				}
				
				// Cleared so that a later StartAnim runs fully.
				m_RqAbort = false;
				
				
				// The loop can pass m_expnew by up to one step; this final update puts the gauge
				// exactly at m_expnew.
				if ( m_expmax - m_expmin > 0 )
					val = (float)(m_expnew - m_expmin)/(float)(m_expmax - m_expmin);
				
				updateGa(val);
				
				//経験値の増減表示
				showexp(true);
				
				//レベルアップ時演出
				if(m_levup)
				{
					showlevup(true);
				}
				
				// レベル表示を加算後のレベルに合わせる
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "leveltxt",( UILabel lavel )=>{
					// The label first showed the old level and now shows the samurai's current
					// level.
					lavel.text = string.Format( Text.Get("HomeTrainingLevelFormat"), (int)m_levnew );
				} );
			}

			private void updateGa(float val)
			{
				//値指定ができるみたいだ値は0.0f～1.0f
				cUtility.searchIndexAndSetupComponent<cMbUIParallelogramSprite>( m_Indexer, "gauge",( cMbUIParallelogramSprite spr )=>{
					spr.power = val;
				});
			}
			
			private void showexp(bool show)
			{
				//経験値上昇見せる
				CSTransform.SetSafeActive( m_Indexer.getGameObject("expup"), show );
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "expup",( UILabel lavel )=>{
					lavel.text = string.Format( Text.Get("HomeTrainingExpFormat"), m_expup );
				} );
			}
			
			private void showlevup(bool show)
			{
				CSTransform.SetSafeActive( m_Indexer.getGameObject("levelup"), show );
			}

			private IEnumerator LoadIcon()
			{
				while ( m_LoadingThum )
					yield return null;

				// Any previously loaded thumbnail atlas is released before the new one is loaded.
				ReleaseIcon();

				if ( m_Samurai != null ) {
					m_LoadingThum = true;
					
					yield return cGameManager.StartCoroutine( m_Samurai.loadThumbAtlas(false) );
					
					cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Thumbnail",delegate(UISprite spr){
						spr.atlas = m_Samurai.getThumbAtlas();
						spr.spriteName = "thumbnail";
					});
						
					m_LoadingThum = false;
					m_ThumbSam = m_Samurai;
				}
			}
			
			private void ReleaseIcon()
			{
				if ( m_ThumbSam != null ) {
					//呼ぶのは取った場合だけ。
					m_ThumbSam.releaseThumbAtlas();
				}
				m_ThumbSam = null;
			}
			
			public void StartAnim()
			{
				cGameManager.StartCoroutine( Anim() );
			}
			
			public void StopAnim()
			{
				// Anim checks this once per frame and then skips straight to the final gauge,
				// labels and markers.
				m_RqAbort = true;
			}
		}

	} // namespace Home
} // namespace Samurai.App

/*
 * Shows a series of notices for newly opened samurai or kunoichi, one entry per page. create
 * builds a samurai thumbnail only when some entry is a samurai, places it under the icon base and
 * hides it. execute shows the first entry and waits for the open animation. Each time m_IsNext is
 * set, by the Next button through OnNext or by the back button in Update, it swaps the item area
 * out and in with the next entry, or hides the dialog after the last one. InitDialog switches
 * between a kunoichi atlas on the icon base and the samurai thumbnail object.
 */
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.Sound;

// カスタム
namespace Samurai.App.Common
{
	/// <summary>
	/// クエスト開始ダイアログ
	/// </summary>
	public class cPrefabControllerCommonUIQuestOpenDialog : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private GameObject          m_SpriteOpenKunoichi;
		private GameObject          m_SpriteOpenSamurai;
		private UILabel             m_OpenText1;
		private UILabel             m_OpenText2;
		private UISprite            m_IconBase;
		private cMbUIInOutAnimationTween m_ItemTweener;
		private cPrefabControllerCommonSamuraiThumb m_Thumb;
		/// <summary>
		/// Set by OnNext or the back button; execute clears it before each wait.
		/// </summary>
		private bool m_IsNext = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerCommonUIQuestOpenDialog( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_SpriteOpenKunoichi = m_Indexer.getGameObject("SpriteOpenKunoichi");
			m_SpriteOpenSamurai = m_Indexer.getGameObject("SpriteOpenSamurai");
			m_OpenText1 = m_Indexer.getComponent< UILabel >("OpenText1");
			m_OpenText2 = m_Indexer.getComponent< UILabel >("OpenText2");
			m_IconBase = m_Indexer.getComponent< UISprite >("IconBase");
			m_ItemTweener = m_Indexer.getComponent< cMbUIInOutAnimationTween >("ItemTweener");

			UIButton onNextButton = m_Indexer.getComponent< UIButton >("OnNextButton");
			// A tap on the Next button calls OnNext.
			onNextButton.onClick.Add( new EventDelegate( new EventDelegate.Callback( OnNext ) ) );

			ShowInit();
		}

		/// <summary>
		/// 描画前処理
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ){ return; }
			if( IsPlaying ){ return; }
			// The back button advances the same way Next does.
			if( BackButton ){
				m_IsNext = true;
			}
		}
		
		/// <summary>
		/// dialog作成
		/// </summary>
		/// <returns>戻り値</returns>
		public IEnumerator create( List<cQuestOpenList.cInfo> infos )
		{
			// For a list with only kunoichi entries, m_Thumb stays null and InitDialog skips it.
			bool is_samurai = infos.Any( v => v.type == cQuestOpenList.Type.Samurai );
			if( is_samurai ){
				// サムライサムネイル
				m_Thumb = new cPrefabControllerCommonSamuraiThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_Thumb.create( eLayer.UI ,1.0f ) );
				CSTransform.SetParent     ( m_Thumb.Object, m_IconBase.gameObject, true );
				m_Thumb.Object.transform.localPosition = Vector3.zero;
				// Zero local position and unit scale centre the thumbnail on IconBase.
				m_Thumb.Object.transform.localScale    = Vector3.one;

				// ボタングラフィック表示は使用しない
				m_Thumb.enableButton( false, false );

				// とりあえず非表示
				m_Thumb.SetSafeActive(false);
			}
			yield break;
		}

		/// <summary>
		/// dialog実行
		/// </summary>
		/// <returns>戻り値</returns>
		public IEnumerator execute( List<cQuestOpenList.cInfo> infos )
		{
			// 呼び出し
			int count = 0;
			
			// 最初のインフォ表示
			yield return cGameManager.StartCoroutine( InitDialog( infos[count] ) );
			
			cSoundManager.GetInstance().PlaySE( "se021" );
			Show(0.0f);
			
			// Waits for the open animation; the flag is cleared at the loop head, so a tap made
			// during it is dropped.
			while( this.IsPlaying ){
				yield return null;
			}
			
			// ボタンが押されたら次の表示
			while(true){
				m_IsNext = false;
				while( !m_IsNext ) { yield return null; }
				
				// With 3 entries, the first tap shows entry 1, the second shows entry 2, and the
				// third makes count 3, which ends the loop.
				if( ++count < infos.Count ){
					// 新規表示処理
					m_ItemTweener.Hide(0.0f);
					while( m_ItemTweener.IsPlaying ){
						yield return null;
					}
					yield return cGameManager.StartCoroutine( InitDialog( infos[count] ) );
					m_ItemTweener.Show(0.0f);
					while( m_ItemTweener.IsPlaying ){
						yield return null;
					}
				}
				else
				{
					break;
				}
			}
			Hide(0.0f);
			while( this.IsPlaying ){
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// 次表示に進む
		/// </summary>
		public void OnNext()
		{
			m_IsNext = true;
		}

		/// <summary>
		/// 表示の初期化
		/// </summary>
		/// <param name="info">表示する情報</param>
		private IEnumerator InitDialog( cQuestOpenList.cInfo info )
		{
			CSTransform.SetSafeActive(m_SpriteOpenKunoichi, info.type == cQuestOpenList.Type.Kunoichi);
			CSTransform.SetSafeActive(m_SpriteOpenSamurai, info.type == cQuestOpenList.Type.Samurai );
			m_OpenText1.text = info.text1;
			m_OpenText2.text = info.text2;
			
			// Releases the previous samurai atlas on every page, whichever type comes next.
			if( m_Thumb != null ) {
				yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
			}

			// Kunoichi page: hides the samurai thumbnail and sizes IconBase to the kunoichi
			// thumbnail sprite from its loaded atlas.
			if( info.type == cQuestOpenList.Type.Kunoichi ) {
				if( m_Thumb != null ) {
					m_Thumb.SetSafeActive( false );
				}
				cKunoichi kunoichi = new cKunoichi(cGameManager.GetInstance().ParamManager.getKunoichiData(info.kunoichi));
				yield return cGameManager.StartCoroutine( kunoichi.loadThumbAtlas(false) );
				
				m_IconBase.atlas = kunoichi.getThumbAtlas();
				m_IconBase.spriteName = "thumbnail";
				Vector2 size = kunoichi.getThumbAtlasSize( m_IconBase.spriteName );
				m_IconBase.width = (int)size.x;
				m_IconBase.height = (int)size.y;

			} else if( info.type == cQuestOpenList.Type.Samurai ) {
				// Samurai page: clears IconBase so only the thumbnail shows; m_Thumb exists only
				// if create was run with a list containing a samurai entry.
				m_IconBase.atlas = null;
				m_IconBase.spriteName = string.Empty;
				m_Thumb.setSamurai( info.samurai, eSamuraiThumbType.None );
				yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
				m_Thumb.Show( 0.0f );
			}
		}
		
	}
}

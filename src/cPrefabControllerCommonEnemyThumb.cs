/*
 * An enemy thumbnail tile for lists and detail views. createArray and create load the EnemyThumb
 * prefab bundle, instantiate tiles and scale them. setEnemy and setEnemyDetail fill the labels,
 * icons and frame color for one enemy. loadAtlas and releaseAtlas are coroutines that get or drop
 * the enemy's thumbnail atlas, guarded by the base class state bits so that two requests do not
 * overlap. Update stores this frame's button press and hold for the Press and Hold properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai
{
	namespace App.Common
	{
		/// <summary>
		/// エネミーサムネイルのプレハブです.
		/// </summary>
		public class cPrefabControllerCommonEnemyThumb : iPrefabControllerCommonThumb
		{
			public enum DetailType{
				Level,
				Power,
				Element
			}

			/// <summary>
			/// Scale value for list use; passed to setThumbScale it gives a 99 by 99 collider.
			/// </summary>
			public const float LIST_SCALE = 0.9f;

			//==========================
			// データ
			//==========================
			// エネミー
			private cEnemy m_Enemy;

			// エネミー画像
			private UISprite m_Figure;

			// 不明な
			private GameObject m_FigUnknown;

			// Newのオブジェクト
			private GameObject m_New;
			
			// Infoのオブジェクト
			private GameObject m_Info;

			// 選択マーク
			private	GameObject	m_CheckMark;
		
			// 図鑑番号
			private GameObject	m_CatalogNo;

			// レベル
			private GameObject m_Level;

			// レベルのテキスト
			private UILabel m_LevelText;

			// 属性
			private UISprite m_Element;
			private UISprite m_Element2;

			// フレーム
			private UISprite m_Flame;

			// 強さ
			private UILabel		m_PowerText;

			// 選択番号
			private	int			m_No;
			// ボタンを取る
			private cMbUIControlButton	m_Button;
			// ボタンプレス
			private bool				m_ButtonPress;
			// ボタンホールド
			private bool				m_ButtonHold;
			// フェードインコントローラ（フェードインでないときはnull）
			private cUIWidgetFadeIn m_figureFadeIn = null;

			//===========================
			// ライフサイクルメソッド
			//===========================
			public cPrefabControllerCommonEnemyThumb(aSceneController parentScene):base(parentScene)
			{}

			/// <summary>
			/// Press and Hold are refreshed in Update only while isEnabled is true; otherwise they
			/// keep their last values.
			/// </summary>
			public override bool  Press{
				get{return m_ButtonPress;}
			}
			
			public override bool Hold{
				get{return m_ButtonHold;}
			}

			// 非同期作成(配列)
			public static IEnumerator	createArray(aSceneController parentScene,iPrefabControllerCommonThumb[] array,eLayer layer = eLayer.UI,float scale_xy = 1.0f,bool fadeInUsed = true)
			{
				// A null or empty array returns before loading anything. Otherwise each slot is
				// overwritten with a new tile.
				if(array == null)		yield break;
				if(array.Length == 0)	yield break;
				
				cResourceManager rm = parentScene.ResourceManager;
				
				// アセットバンドルを引っ張ってくる
				cAssetBundle ab = rm.Load("UI/Common/EnemyThumb",false);
				
				while(ab.IsLoading){
					yield return null;
				}
				
				for(int i = 0;i < array.Length;i++)
				{
					array[i] = new cPrefabControllerCommonEnemyThumb(parentScene);
					array[i].fadeInUsed = fadeInUsed;
					// fadeInUsed also sets loadAtlasNoWaitReference, so tiles that fade in may
					// reuse an atlas that is already loaded.
					array[i].loadAtlasNoWaitReference = fadeInUsed;
					rm.InstantiatePrefabUI(ab.Object,array[i],layer,string.Empty);
					// 縮小
					array[i].setThumbScale(scale_xy);
				}

				// The bundle is unloaded only after every tile has been instantiated from it.
				ab.Unload();
			}

			// 非同期作成
			public IEnumerator create(eLayer layer = eLayer.UI,float scale_xy = 1.0f)
			{
				cResourceManager rm = ParentScene.ResourceManager;
				
				// アセットバンドルを引っ張ってくる
				cAssetBundle ab = rm.Load("UI/Common/EnemyThumb",false);
				
				while(ab.IsLoading){
					yield return null;
				}

				rm.InstantiatePrefabUI(ab.Object,this,layer,string.Empty);
				
				// Scaling comes after instantiation, because setThumbScale reads components of the
				// instantiated object.
				ab.Unload();

				// 縮小
				setThumbScale(scale_xy);
			}

			/// <summary>
			/// このプレハブのライフサイクル初期化
			/// </summary>
			public override void Awake(){

				m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(this.Object);

				cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
				
				// オブジェクトを引っ張ってくる
				m_Figure = indexer.getComponent<UISprite>("Figure");
				m_FigUnknown = indexer.getGameObject("Unknown");
				m_CheckMark = indexer.getGameObject("CheckMark");
				m_New		= indexer.getGameObject("New");
				m_Info		= indexer.getGameObject("Info");
				m_CatalogNo = indexer.getGameObject("No");
				m_Level		= indexer.getGameObject("Level");
				m_LevelText	= indexer.getComponent<UILabel>("LevelText");
				m_Element	= indexer.getComponent<UISprite>("Element");
				m_Element2	= indexer.getComponent<UISprite>("Element2");
				m_Flame		= indexer.getGameObject("Frame").GetComponent<UISprite>();
				m_PowerText	= indexer.getComponent<UILabel>("Power");
				// 非表示にしておく
				CSTransform.SetSafeActive(this.m_Level,false);
				// Level, both element icons and power start hidden; setEnemyDetail chooses which
				// of them to show.
				CSTransform.SetSafeActive(m_Element.gameObject,false);
				CSTransform.SetSafeActive(m_Element2.gameObject,false);
				CSTransform.SetSafeActive(m_PowerText.gameObject,false);

				// 未選択の状態に
				check(0);

				// 数字モード
				setCheckNumEnable(true);

				// The base Awake runs last, after every field it might depend on has been filled.
				base.Awake();
			}

			/// <summary>
			/// スタート
			/// </summary>
			public override void Start(){

				this.InitializeEnd();
			}

			/// <summary>
			/// アップデート
			/// </summary>
			public override void Update(){
				
				if(this.IsInitialize == false){
					return;
				}
				
				if(this.IsPlaying == true){
					return;
				}
				
				if(this.isEnabled){
					// 選択されたのか
					m_ButtonPress	= (m_Button.State == eBtnState.Release);
					m_ButtonHold	= (m_Button.State == eBtnState.Hold);
				}
			}

			/// <summary>
			/// スクロールビューと同期する
			/// </summary>
			/// <param name="view">View.</param>
			public override void addTo(UIScrollView view,UIGrid grid){

				// 一緒に動くようにパネルに追加する
				grid.AddChild(this.Object.transform);

				// スクロールビューを参照しておく
				this.Object.GetComponent<UIDragScrollView>().scrollView = view;
			}

			/// <summary>
			/// エネミーを設定する
			/// </summary>
			/// <param name="enemy">Enemy.</param>
			public void setEnemy(cEnemy enemy,bool simple = true){

				cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
				// The frame is reset to white here, so a color left by setEnemyDetail is cleared.
				indexer.getGameObject("Frame").GetComponent<UISprite>().color = Color.white;
				m_Enemy = enemy;

				// 不明あり
				if(this.Unknown){
					CSTransform.SetSafeActive(m_FigUnknown,true);
					CSTransform.SetSafeActive(m_New,false);
				}else{
					CSTransform.SetSafeActive(m_FigUnknown,false);
				}

				// 図鑑番号を表示
				if(m_Enemy != null){

					int no = m_Enemy.Data.SortNo;
					// The catalog number is zero-padded to three digits; for example, SortNo 12
					// shows "012".
					indexer.getComponent<UILabel>("No/Num").text = string.Format("{0:000}",no);
				}

				// シンプルモードにする
				this.setSimple();
			}

			/// <summary>
			/// 詳細もセットする
			/// </summary>
			/// <param name="enemy"></param>
			public void setEnemyDetail(cEnemy enemy,DetailType type = DetailType.Level){

				// enemy must not be null, because its Element, Level and TotalPower are read
				// below.
				m_Enemy = enemy;

				CSTransform.SetSafeActive(m_FigUnknown,false);
				CSTransform.SetSafeActive(m_New		  ,false);
				CSTransform.SetSafeActive(m_FigUnknown,false);
				CSTransform.SetSafeActive(m_CatalogNo ,false);

				// The small element icon is always shown in detail mode.
				CSTransform.SetSafeActive(m_Element.gameObject,true);

				// getBaseColor gives the darker frame color for the enemy's element.
				m_Flame.color = getBaseColor(enemy.Element);

				// ちっちゃいアイコン
				m_Element.spriteName  = Utility.getElementIconName(enemy.Element);
				// でかいアイコン
				m_Element2.spriteName = Utility.getElementIconName(enemy.Element);

				// インフォ
				CSTransform.SetSafeActive(m_Info,type != DetailType.Element);
				// レベル
				CSTransform.SetSafeActive(m_Level.gameObject,type == DetailType.Level); 
				// 強さ
				CSTransform.SetSafeActive(m_PowerText.gameObject  ,type == DetailType.Power);
				// エレメント
				CSTransform.SetSafeActive(m_Element2.gameObject,type == DetailType.Element);

				// レベル表示
				m_LevelText.text 	= enemy.Level.ToString();
				// 強さ表示
				m_PowerText.text 	= enemy.TotalPower.ToString();
			}

			/// <summary>
			/// アトラスをロード
			/// </summary>
			public override IEnumerator loadAtlas(){
				
				// State_RequestCoroutine marks an atlas load or release in progress; State_Lock is held while the
				// atlas is being set or cleared, so a second load or release waits for the first.
				onState(State_RequestCoroutine);
				
				// データがない
				if(m_Enemy == null){

				}
				else{
					// The coroutine waits while another load or release holds State_Lock.
					while(checkState(State_Lock)){
						yield return null;
					}

					// When an atlas is already set, nothing is loaded and the flags are simply
					// cleared.
					if(this.Atlas == null)
					{	
						onState(State_Lock);

						// アトラスが設定さえされていない
						if(m_Enemy != null)
						{
							// フォルダから探してアトラスを引っ張ってくる
							if(loadAtlasNoWaitReference == false || m_Enemy.Data.isLoadedThumbAtlasAndAddRefer() == false){
								// Because of short-circuit evaluation,
								// isLoadedThumbAtlasAndAddRefer is called only when
								// loadAtlasNoWaitReference is true, and the load is skipped only
								// when that call returns true.
								yield return m_Enemy.loadThumbAtlas();
							}

							this.Atlas		= m_Enemy.getThumbAtlas();

							if(this.Unknown == false){
								CSTransform.SetSafeActive(m_FigUnknown,false);
								CSTransform.SetSafeActive(m_Figure.gameObject,true);
								m_Figure.atlas = this.Atlas;
								m_Figure.spriteName = "thumbnail";
								// An earlier fade-in registration for this sprite is removed
								// before the new one is added.
								if (fadeInUsed) {
									if (m_figureFadeIn != null) {
										m_figureFadeIn.RemoveSprite(m_Figure);
									}
									m_figureFadeIn = GameManager.UIWidgetFadeInManager.AddSprite(m_Figure);
								}
							}
						}
					}
				}

				// Both flags are cleared on every path, including when m_Enemy is null.
				offState(State_Lock);
				offState(State_RequestCoroutine);
			}

			/// <summary>
			/// アトラスをリリース
			/// </summary>
			public override IEnumerator releaseAtlas(){

				onState(State_RequestCoroutine);

				// データがない
				if(m_Enemy == null){}
				else{
				// Outを待たず参照を解除する
					offState(State_RequestRelease);
					
					// A release that arrives during a load waits here until the load clears
					// State_Lock.
					while(checkState(State_Lock)){
						yield return null;
					}
					
					// アトラスが設定されていたら
					if(this.Atlas != null)
					{
						onState(State_Lock);
						
						if(m_Enemy != null)
						{
							// 参照を切る
							this.Atlas = null;
							// Both references are cleared before releaseThumbAtlas is called.
							m_Figure.atlas = null;
							
							// 解放
							m_Enemy.releaseThumbAtlas();
						}
					}
				}
				
				offState(State_Lock);
				offState(State_RequestCoroutine);
			}

			/// <summary>
			/// ボタンを無効にする
			/// </summary>
			/// <param name="flag">If set to <c>true</c> flag.</param>
			public override void enableButton(bool flag,bool fade = true){
				// The three button components are switched together, then the base class handles
				// the fade.
				this.Object.GetComponent<UIButton>().enabled = flag;
				this.Object.GetComponent<cMbUIControlButton>().enabled = flag;
				this.Object.GetComponent<UIButtonScale>().enabled = flag;
				base.enableButton(flag,fade);
			}

			/// <summary>
			/// フェードさせてるように見せる
			/// </summary>
			/// <param name="flag">If set to <c>true</c> flag.</param>
			public void setFade(bool flag){
				// A true flag tints the figure gray and a false flag restores white.
				this.setFigureColor((!flag) ? Color.white : Color.gray);
			}
			public override void setFigureColor(Color color)
			{
				this.m_Figure.color = color;
			}


			/// <summary>
			/// エネミーのデータ
			/// </summary>
			/// <value>The enemy.</value>
			public cEnemy Enemy{
				get{return m_Enemy;}
				// Setting Enemy always goes through setEnemy with its default simple mode.
				set{this.setEnemy(value);}
			}
				
			// 選択する
			public override void check(int no){m_No = no;}
			
			// 選択状態を0にする
			public void setCheckNumEnable(bool show_num)
			{
				if(m_CheckMark == null)	return;
				// show_num true hides the check mark and show_num false shows it.
				if(show_num)			CSTransform.SetSafeActive(m_CheckMark,false);
				else					CSTransform.SetSafeActive(m_CheckMark,true);
			}

			// 取得
			public override int getCheckNo(){return m_No;}

			// 星の有無
			public override void setNew(bool flag){CSTransform.SetSafeActive(m_New,flag);}

			// カタログ番号を表示するか
			public void setCatalog(bool flag){CSTransform.SetSafeActive(m_CatalogNo,flag);}

			// シンプルモード
			public void setSimple(){
				setNew(false);
			}

			/// <summary>
			/// ベリーシンプル
			/// </summary>
			public void setVerySimple(){
				// シンプル
				this.setSimple();
				// インフォを見せない
				CSTransform.SetSafeActive(m_Info,false);
			}

			// 図鑑スタイル
			public void setCatalogStyle(){
				this.setCatalog(true);
			}

			// スターの名前
			public static string getStarName(){
				return "sm_star";
			}

			// エレメント色
			public static Color getColor(eElement e){
				switch(e){
					// Channel values from 0 to 255 are divided by 255 to fit Color's 0 to 1 range;
					// for example, 224/255 is about 0.878.
					case eElement.Fire:  return new Color(224.0f/255.0f,	31.0f/255.0f,31.0f/255.0f);
					case eElement.Water: return new Color(74.0f/255.0f,		188.0f/255.0f,255.0f/255.0f);
					case eElement.Thunder: return new Color(255.0f/255.0f,	230.0f/255.0f,	 24.0f/255.0f);
					case eElement.Wind: return new Color(184.0f/255.0f,	242.0f/255.0f,	 60.0f/255.0f);
					case eElement.Light: return new Color(255.0f/255.0f,	255.0f/255.0f,	255.0f/255.0f);
					case eElement.Dark: return new Color(160.0f/255.0f,		80.0f/255.0f,212.0f/255.0f);
				}
				// Any element not listed above falls back to white.
				return Color.white;
			}

			public static Color getBaseColor(eElement e){
				switch(e){
					case eElement.Fire:  return new Color(125.0f/255.0f,	 0.0f/255.0f,  	 0.0f/255.0f);
					case eElement.Water: return new Color( 	 0.0f/255.0f,	93.0f/255.0f,179.0f/255.0f);
					case eElement.Thunder: return new Color(198.0f/255.0f,		   140.0f/255.0f,	 0.0f/255.0f);
					case eElement.Wind: return new Color( 90.0f/255.0f,		208.0f/255.0f,	   24.0f/255.0f);
					case eElement.Light: return new Color(160.0f/255.0f,	 160.0f/255.0f,	 160.0f/255.0f);
					case eElement.Dark: return new Color( 	93.0f/255.0f,		 0.0f/255.0f,142.0f/255.0f);
				}
				// Any element not listed above falls back to this fixed frame color.
				return new Color(124.0f/255.0f,	 95.0f/255.0f,71.0f/255.0f);
			}

			// 縮小
			public override void setThumbScale(float xy){

				// 当たり判定を縮小
				BoxCollider col = this.Object.GetComponent<BoxCollider>();
				// The collider is a 110-unit square times xy; for example, xy 0.9 gives 99 by 99
				// with zero depth.
				col.size = new Vector3(110.0f * xy,110.0f * xy,0.0f);
				
				// 表示関連を縮小
				cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
				GameObject obj_container = indexer.getGameObject("Container");
				obj_container.transform.localScale = new Vector3(xy,xy,1.0f);
			}

			// 不明
			public override void setUnknown(bool flag = false){

				m_Unknown = flag;

				// 不明のフラグをチェック中だったらみんな消しておく
				if(this.Unknown){
					// An unknown enemy gets a white frame and no New mark, and the unknown figure
					// is shown.
					cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
					indexer.getGameObject("Frame").GetComponent<UISprite>().color = Color.white;
					CSTransform.SetSafeActive(m_New,false);
				}

				// ?
				CSTransform.SetSafeActive(m_FigUnknown,this.Unknown);
			}

			// ボタン制御モード
			public override void setButtonMode(eBtnInputMode mode){

				m_Button.Mode = mode;
			}
		}
	}
}

/*
 * Shows a non-negative integer as up to ten digit sprites, with an optional plus or cross sign.
 * Awake finds the Offset parent and the children Number00 to Number09, through the indexer if
 * there is one and by path otherwise. SetValue breaks the value into digits from the least
 * significant, and SetNumber sizes each sprite from its atlas data, places it further left and
 * returns the running width. Slots left unused are hidden, and the chosen alignment then shifts
 * the Offset parent by that width.
 */
using System;

using UnityEngine;

using Samurai.UI;

//========================================
// カスタム
//----------------------------------------
// UI： 数値
//========================================
namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUINumber : aPrefabController
	{
		//------------------------------
		// 固定
		//------------------------------
		protected const int ColumnMax	= 10;			// 表示形式の最大

		private const float CHARACTER_SCALE_W = 1.0f;		// 数値サイズに対する調整値
		/// <summary>
		/// Each digit moves the pen by 0.8 of its scaled width, so neighbouring digits overlap: a
		/// 20-wide sprite at scale 1 moves it by 16.
		/// </summary>
		private const float CHARACTER_SPACING = 0.8f;		// 数値の間隔

		public enum eAlign{
			Right,
			Left,
			Center,
		}

		//------------------------------
		// プロパティ
		//------------------------------
		public eAlign Align
		{
			get{ return m_Align; }
			set{ m_Align = value; }
		}

		//------------------------------
		// 表示用
		//------------------------------
		public enum eOption{
			None,
			Plus,
			Cross,
		}

		//------------------------------
		// 内部変数
		//------------------------------
		protected struct sNumber
		{
			public GameObject	Object;			// 個別のオブジェクトとコンポーネント
			public UISprite		Sprite;
		}

		protected GameObject	m_Offset;

		protected eAlign		m_Align;

		protected sNumber[]		m_Number = new sNumber[ColumnMax];

		/// <summary>
		/// Indices 0 to 9 are the digit sprites, 10 is the plus sign and 11 the cross; SetValue
		/// reaches the signs with ColumnMax and ColumnMax + 1.
		/// </summary>
		private static string[]	m_No = new string[]{
			"no_bt0",
			"no_bt1",
			"no_bt2",
			"no_bt3",
			"no_bt4",
			"no_bt5",
			"no_bt6",
			"no_bt7",
			"no_bt8",
			"no_bt9",
			"no_plus",
			"no_cross",
		};

		//------------------------------
		// コンストラクタ
		//------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerCommonUINumber( aSceneController parentScene ) : base( parentScene )
		{
			// Right alignment is the default until Align is set.
			m_Align	= eAlign.Right;
		}

		/// <summary>
		/// 最初の呼び出し
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer indexer	= Object.GetComponent<cMbUIControlIndexer>();
			if( indexer != null ){
				m_Offset = indexer.getGameObject( "Offset" );
				for( int i=0; i<ColumnMax; i++ ){
					// Builds the names Number00 to Number09; the prefix "0" works because i never
					// goes past 9.
					GameObject n = indexer.getGameObject( "Number0"+i );
					m_Number[i].Object		= n;
					m_Number[i].Sprite		= n.GetComponent<UISprite>();
				}
			}else{
				// Used when the prefab has no indexer; the same children are then found by path.
				m_Offset = SearchObjectFromName( "UINumber/Offset" );
				for( int i=0; i<ColumnMax; i++ ){
					GameObject n = SearchObjectFromName( "UINumber/Offset/Number0"+i );
					m_Number[i].Object		= n;
					m_Number[i].Sprite		= n.GetComponent<UISprite>();
				}
			}

			ShowInit();
		}

		/// <summary>
		/// 描画前処理
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize ){ return; }
			if( IsPlaying ){ return; }
		}

		/// <summary>
		/// 数値設定
		/// </summary>
		public virtual void SetValue( int value, eOption opt=eOption.None, float scale=1.0f )
		{
			int index = 0;
			float offset = 0.0f;

			value = Mathf.Abs( value );				// 数値の符号は無視（2014.12.15 デバッグ関係の数値）

			while( index < ColumnMax ) {			// 各桁の表示
				// ColumnMax also serves as the number base. For 305: digit 5 then value 30, digit
				// 0 then value 3, digit 3 then value 0, stop; slot 0 holds the ones digit.
				int n = value % ColumnMax;			// 数値を桁で分ける
				value /= ColumnMax;
				offset = SetNumber( index, n, offset, scale );
				index++;
				// The loop body always runs at least once, so a value of 0 shows a single "0".
				if(value == 0) { break; }			// 0で終了
			}
			if(index == 0){ index = 1; }			// 0の場合はindex==0になっちゃうので調整

			// オプションの表示
			if     ( opt==eOption.Plus  && index<ColumnMax ){ offset = SetNumber( index, ColumnMax    , offset, scale ); ++index; }
			else if( opt==eOption.Cross && index<ColumnMax ){ offset = SetNumber( index, ColumnMax + 1, offset, scale ); ++index; }

			// 表示していない桁
			for( ; index<ColumnMax; index++ ){
				// Hides the leftover slots so a shorter value does not keep digits from an earlier
				// one.
				CSTransform.SetSafeActive( m_Number[index].Object, false );
			}

			// オフセット位置を考慮した位置調整
			if	   ( m_Align == eAlign.Right  ){ m_Offset.transform.localPosition = Vector3.zero; }
			else if( m_Align == eAlign.Center ){ m_Offset.transform.localPosition = new Vector3((offset*0.5f), 0.0f, 0.0f); }
			else							   { m_Offset.transform.localPosition = new Vector3(offset       , 0.0f, 0.0f); }
		}

		/// <summary>
		/// 番号のスプライトをセット
		/// </summary>
		/// <param name="index"></param>
		/// <param name="num"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		private float SetNumber( int index, int num, float offset, float scale )
		{
			// 個別に表示
			CSTransform.SetSafeActive( m_Number[index].Object, true );
			
			// スプライトから情報収集
			UISprite sprite		= m_Number[index].Sprite;
					 // num must be 0 to 11 to index m_No.
					 sprite.spriteName	= m_No[num];
			UISpriteData data	= sprite.GetAtlasSprite();

			// 大きさの調整
			UIRect rect = sprite.GetComponent<UIRect>();
			rect.SetRect( 0.0f, 0.0f, (data.width * scale) * CHARACTER_SCALE_W, data.height * scale );

			// オフセット手前を基準
			rect.transform.localPosition = new Vector3( -offset, 0.0f, 0.0f );
			return offset + (data.width * scale) * CHARACTER_SCALE_W * CHARACTER_SPACING;
		}
		public static string GetNumberName(int num){
			// num must be 0 to 11; there is no range check.
			return m_No[num];
		}

		public void setAlpha( float alpha ){
			// Has no effect if the Offset object has no UIWidget.
			UIWidget widget = m_Offset.GetComponent<UIWidget>();
			if(widget != null){
				widget.alpha = alpha;
			}
		}
	}
}

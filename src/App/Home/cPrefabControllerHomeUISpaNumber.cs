/*
 * Draws an integer as a row of digit sprites from the no_life atlas names, right to left, with an
 * optional plus or cross sign and alignment. SetValue splits the value into digits, places each
 * through SetNumber, which returns the running width, hides unused slots, then shifts the
 * container by that width.
 */
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// SPA数値表示クラス
	/// </summary>
	public class cPrefabControllerHomeUISpaNumber : cPrefabControllerCommonUINumber
	{
		/// <summary>
		/// 文字間調整用
		/// </summary>
		private const int SPA_OFFSET = 9;

		public cPrefabControllerHomeUISpaNumber( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// 表示数値を指定します
		/// </summary>
		/// <param name="value">値（1000なら1,000）</param>
		/// <param name="opt">オプション</param>
		/// <param name="scale">スケール</param>
		public override void SetValue( int value, eOption opt = eOption.None, float scale = 1.0f )
		{
			// i counts the sprite slots used, at most 10, and offset is the width taken so far.
			int i = 0;
			float offset = 0.0f;

			// Digits come least significant first, each placed further left; 0 still draws one
			// digit because the body runs once before value == 0 is checked.
			while( true ){
				int val = value % 10;

				value /= 10;

				offset = SetNumber( i, val, offset, scale );

				if( ++i >= 10 ){
					break;
				}
				if( value == 0 ){
					break;
				}
			}

			if( i == 0 ){
				i = 1;
			}

			// Hides slots left over from a longer previous value.
			for( ; i < 10; i++ ){
				m_Number[i].Object.SetActive( false );
			}

			// 符号
			if( (opt == eOption.Plus) && (i < 10) ){
				// The sign uses sprite index 10 for plus or 11 for cross, is placed left of the
				// highest digit, and is only drawn if a slot remains.
				offset = SetNumber( i, 10, offset, scale );
				i++;
			} else if( (opt == eOption.Cross) && (i < 10) ){
				offset = SetNumber( i, 11, offset, scale );
				i++;
			}

			// センタリング
			if( m_Align == eAlign.Left ){
				// With Left the rightmost digit stays at the origin and the number extends
				// leftwards; Center shifts right by half the total width, any other alignment by
				// all of it.
				m_Offset.transform.localPosition = UnityEngine.Vector3.zero;
			} else if( m_Align == eAlign.Center ){
				m_Offset.transform.localPosition = new UnityEngine.Vector3( offset * 0.5f, 0.0f, 0.0f );
			} else {
				m_Offset.transform.localPosition = new UnityEngine.Vector3( offset, 0.0f, 0.0f );
			}
		}

		/// <summary>
		/// 数字の設定
		/// </summary>
		/// <param name="index"></param>
		/// <param name="num"></param>
		/// <param name="offset"></param>
		/// <param name="scale"></param>
		/// <returns></returns>
		private float SetNumber( int index, int num, float offset, float scale )
		{
			// 数値オブジェクトの有効化
			m_Number[index].Object.SetActive( true );

			// UISpriteのアトラスを入力値の画像にする
			UISprite sprite = m_Number[index].Sprite;
			// num indexes m_Life_No: 0 to 9 are digits, 10 and 11 the signs.
			sprite.spriteName = m_Life_No[num];

			UISpriteData data = sprite.GetAtlasSprite();
			UIRect rect = sprite.GetComponent<UIRect>();
			rect.SetRect( 0.0f, 0.0f, (data.width * scale), (data.height * scale) );

			// 位置調整
			rect.transform.localPosition = new UnityEngine.Vector3( -offset, 0.0f, 0.0f );

			// Each glyph advances the offset by its width minus SPA_OFFSET, so neighbours overlap
			// by 9 units; e.g. width 30 at scale 1 puts the next glyph at x = -21.
			return offset + (data.width * scale) - SPA_OFFSET;
		}

		/// <summary>
		/// その他文字設定用
		/// </summary>
		private static string[] m_Life_No = new string[] {
			"no_life_0",		// 0
			"no_life_1",		// 1
			"no_life_2",		// 2
			"no_life_3",		// 3
			"no_life_4",		// 4
			"no_life_5",		// 5
			"no_life_6",		// 6
			"no_life_7",		// 7
			"no_life_8",		// 8
			"no_life_9",		// 9
			"no_plus",			// +
			"no_cross",			// ×
		};
	}
}

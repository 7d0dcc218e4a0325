/*
 * Tints a sprite with a four-corner gradient. It multiplies the first four vertex colours produced
 * by the sprite's fill by one configurable colour per corner. OnPreFill does nothing, so all of
 * the work happens in OnFillAdvanced.
 */
namespace Samurai.UI
{
	using UnityEngine;


	/// <summary>
	/// グラデーション付きスプライト
	/// <para>四隅の頂点カラーで指定した各カラーがグラデーションする</para>
	/// </summary>
	[AddComponentMenu("Samurai/UI/SpriteGradation(NGUI advanced)")]
	public class cMbUISpriteGradation : aMbUISprite
	{
		/// <summary>
		/// 左上の頂点カラー
		/// </summary>
		[SerializeField]
		Color m_ColorTopLeft = Color.white;

		/// <summary>
		/// 右上の頂点カラー
		/// </summary>
		[SerializeField]
		Color m_ColorTopRight = Color.white;

		/// <summary>
		/// 左下の頂点カラー
		/// </summary>
		[SerializeField]
		Color m_ColorBottomLeft = Color.white;

		/// <summary>
		/// 右下の頂点カラー
		/// </summary>
		[SerializeField]
		Color m_ColorBottomRight = Color.white;

		/// <summary>
		/// フィル前
		/// </summary>
		public override void OnPreFill ()
		{
		}

		/// <summary>
		/// フィル
		/// </summary>
		public override void OnFillAdvanced ( BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols )
		{
			// If any buffer is missing there are no filled vertices to tint, so the method leaves
			// everything untouched.
			if( verts.buffer == null ) {
				return;
			}
			if( uvs.buffer == null ) {
				return;
			}
			if( cols.buffer == null ) {
				return;
			}

			// 表示している矩形領域の左下、右下など情報
			Vector4 PositionDrawRect = Vector4.zero;
			// 使用しているUV（貼り付けているテクスチャの座標）のうち最小最大領域
			Vector4 UVDrawRect = Vector4.zero;
			// UVから逆算した表示色
			Color32 NowColor = new Color32();

			// 頂点カラー変更が上書きされないように、頂点、UV、カラー数値から現在の表示矩形領域と色をUVから求める
			GetBaseRectInfo( ref PositionDrawRect, ref UVDrawRect, ref NowColor, verts, uvs, cols );

			// 設定した頂点カラーを4頂点にかける
			cols[ 0 ] = (Color32) ( (Color) cols[ 0 ] * m_ColorBottomLeft );
			// Indices 0 to 3 are treated as bottom-left, top-left, top-right and bottom-right;
			// each channel is multiplied, so a white corner stays unchanged and a corner colour of
			// (1, 0, 0, 1) keeps only the red channel.
			cols[ 1 ] = (Color32) ( (Color) cols[ 1 ] * m_ColorTopLeft );
			cols[ 2 ] = (Color32) ( (Color) cols[ 2 ] * m_ColorTopRight );
			cols[ 3 ] = (Color32) ( (Color) cols[ 3 ] * m_ColorBottomRight );
		}
	}
}

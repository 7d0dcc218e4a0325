using UnityEngine;

namespace Samurai.UI {
	/// <summary>
	/// 基本 UISprite のカスタム実装です。
	/// </summary>
	public abstract class aMbUISprite : UISprite
	{
		/// <summary>
		/// 頂点情報を OnFill( ) 以上に弄りたい人専用メソッド！
		/// このメソッド内では mesh builder が已に行っているのでもう描画はできません。
		/// 変更する機会を得ることしか出来ません。
		/// </summary>
		public abstract void OnFillAdvanced( BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols );

		/// <summary>
		/// 頂点情報を作成する前に、この UISprite の比率を変更するためのメソッドです。
		/// 何も書かなければ普通通りの UISprite ですが、 type = hoge に任意の比率モードを入れることで、
		/// いわゆる ボーダー 描画などが可能になります。
		/// 
		/// 
		/// 例：
		/// 
		/// <code>
		/// public override void OnPreFill()
		/// {
		/// 	type = Type.Sliced;
		/// }
		/// </code>
		/// </summary>
		public virtual void OnPreFill() { this.type = UIBasicSprite.Type.Simple; }

		/// <summary>
		/// バーテックスクリエーター。
		/// </summary>
		public override void OnFill
		(
			BetterList<Vector3> verts,
			BetterList<Vector2> uvs,
			BetterList<Color32> cols
		)
		{
			var tex = mainTexture;
			if( tex == null ){ return; }
			// The sprite is looked up lazily by name the first time it is needed.
			if( mSprite == null ) { mSprite = atlas.GetSprite( spriteName ); }
			if( mSprite == null ){ return; }
			
			Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
			// Inner rectangle is the sprite minus its borders, used by sliced fill types.
			Rect inner = new Rect( mSprite.x + mSprite.borderLeft,
								   mSprite.y + mSprite.borderTop,
								   mSprite.width - mSprite.borderLeft - mSprite.borderRight,
								   mSprite.height - mSprite.borderBottom - mSprite.borderTop );
			
			outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
			inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
			
			// Index of the first vertex this fill adds, passed to onPostFill so listeners touch
			// only these vertices.
			int offset = verts.size;

			// Must run before Fill so the chosen type decides the vertex layout; OnFillAdvanced
			// then edits what Fill produced.
			OnPreFill();
			Fill( verts, uvs, cols, outer, inner );
			OnFillAdvanced( verts, uvs, cols );
			
			if( onPostFill != null )
			{
				onPostFill( this, offset, verts, uvs, cols );
			}
		}
	}


} // Samurai.UI

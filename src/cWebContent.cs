/*
 * Two kinds of web content built on aWebContent. cWebImage takes a texture from a local asset path
 * or a download and uses the preset banner_dummy texture when none is found. When loading
 * finishes, it wraps the texture in a sprite. cWebText takes the text of a local TextAsset or a
 * download, and uses a fixed error message when no download object is given.
 */
namespace Samurai
{
	using UnityEngine;
	using Samurai.Network;

	public class cWebImage : aWebContent
	{
		private Texture2D m_texture;
		private Sprite m_sprite;

		/**
			コンストラクタ
		*/
		public cWebImage( cMbAssetBundleLoader loader ) : base( loader )
		{
		}

		/// <summary>
		/// リソースからロードしたテクスチャ.
		/// </summary>
		public Texture2D texture
		{
			get{return this.m_texture;}
		}

		/// <summary>
		/// テクスチャから作成したスプライト.
		/// </summary>
		public Sprite sprite
		{
			get{return this.m_sprite;}
		}

		/// <summary>
		/// コンテンツを破棄.
		/// </summary>
		protected override void ClearContent()
		{
			this.m_texture = null;
			this.m_sprite = null;
		}

		protected override bool LoadContentFromLocal(string filename)
		{
			this.m_texture = LoadAssetAtPath<Texture2D>( filename );

			// コンテンツが見つからない場合は、フォールバック用の画像を設定する.
			if( this.m_texture == null ){
				// With this fallback, LoadContentFromLocal returns false only when the preset
				// texture also fails to load.
				this.m_texture = Resources.Load<Texture2D>( "PresetAssets/banner_dummy" );
			}

			return (this.m_texture!=null);
		}

		protected override void LoadContent( cWWW www )
		{
			if( www != null ){
				this.m_texture = www.texture;
			}

			// コンテンツが見つからない場合は、フォールバック用の画像を設定する.
			if( this.m_texture == null ){
				this.m_texture = Resources.Load<Texture2D>( "PresetAssets/banner_dummy" );
			}
		}

		/// <summary>
		/// ダウンロード終了.
		/// </summary>
		protected override bool LoadContentFinish( string filename )
		{
			if( this.m_texture != null ){
				// The sprite covers the whole texture with its pivot at the bottom-left corner,
				// and it takes the file name as its name.
				this.m_sprite = Sprite.Create( m_texture, new Rect( 0, 0, m_texture.width, m_texture.height ), Vector2.zero );
				this.m_sprite.name = filename;
				return true;
			}
			// No sprite is made and false is returned when there is no texture.
			return false;
		}
	}

	// ============================================================
	/// Webテキストリソース
	public class cWebText : aWebContent
	{
		private string m_text;

		/**
			コンストラクタ
		*/
		public cWebText( cMbAssetBundleLoader loader ) : base( loader )
		{
		}

		/// <summary>
		/// リソースからロードしたテキスト情報.
		/// </summary>
		public string text
		{
			get{return this.m_text;}
		}

		/// <summary>
		/// コンテンツを破棄.
		/// </summary>
		protected override void ClearContent()
		{
			this.m_text = null;
		}

		protected override bool LoadContentFromLocal(string filename)
		{
			TextAsset asset = this.LoadAssetAtPath<TextAsset>( filename );
			if( asset != null ){
				this.m_text = asset.text;
			}
			// Returns true only when text was set. A missing asset does not change m_text.
			return (this.m_text!=null);
		}

		protected override void LoadContent( cWWW www )
		{
			if( www != null ){
				this.m_text = www.text;
			}else{
				// A null download gives placeholder text instead of null.
				this.m_text = "text download error";
			}
		}

		/// <summary>
		/// ダウンロード終了.
		/// </summary>
		protected override bool LoadContentFinish( string filename )
		{
			// Text always finishes successfully, even with the placeholder message.
			return true;
		}
	}

}

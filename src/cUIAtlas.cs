/*
 * Reference-counted wrapper around an NGUI UIAtlas. The constructor registers it with the resource
 * manager and caches an optional size helper. AttachSprite and GetSize use the helper or the atlas
 * sprite data. When the count drops to zero or below, Release unregisters the wrapper, destroys
 * the atlas GameObject and destroys any material instance it owns. Three factories clone a base
 * atlas under the loader object and give the clone a copied material with another shader. Each
 * factory records the copy as owned and adds a reference before returning.
 */
namespace Samurai
{
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App;

	/**
		UIアトラスのキャッシュ管理を行うクラス.
	*/
	public class cUIAtlas : aReferenceObject
	{
		private int m_Index;
		private UIAtlas m_Atlas;
		private cMbNGUIAtlasHelper m_Helper;
		private Material m_materialInstance;	// 加算UIアトラス用マテリアルのインスタンス

		/** コンストラクタ. */
		public cUIAtlas( UIAtlas atlas )
		{
			m_Atlas = atlas;
			// The helper may be null, and GetSize then falls back to the atlas sprite data.
			m_Helper = this.m_Atlas.GetComponent<cMbNGUIAtlasHelper>();
			cResourceManager.GetInstance().AddUIAtlasList( this );
		}

		/** リソースグループ内での配列番号.(リソースロード管理用) */
		public int Index{
			get{ return this.m_Index; }
			set{ this.m_Index = value; }
		}

		/** ロードしたアトラスを取得する. */
		public UIAtlas UIAtlas{ get{ return this.m_Atlas; } }

		/** 指定スプライトをスプライト(UISprite)に割り当てる. */
		public void AttachSprite( UISprite sprite, string key, bool resized = false )
		{
			sprite.atlas = this.UIAtlas;
			sprite.spriteName = key;
			if( resized ){
				// Sizes are cast to int, which truncates: 12.7 becomes 12.
				Vector2 srcSize = this.GetSize( key );
				sprite.width = (int)srcSize.x;
				sprite.height = (int)srcSize.y;
			}
		}

		/** 画像のサイズを取得する. */
		public Vector2 GetSize( string key )
		{
			if( m_Helper != null ){
				return m_Helper.GetSize( key );
			}
			UISpriteData data = m_Atlas.GetSprite( key );
			if( data != null ){
				return new Vector2( (float)data.width, (float)data.height );
			}
			Debug.LogWarning( "cUIAtlas.GetSize( key ) is failed! cMbNGUIAtlasHelper component is not found. : key = " + key );
			// An unknown key gives a zero size, so a resized sprite becomes 0x0.
			return Vector2.zero;
		}

		/** 参照カウンタをデクリメントする. */
		public override int Release()
		{
			int count = base.Release();
			if( count <= 0 ){
				if( cResourceManager.GetInstance() != null ){
					cResourceManager.GetInstance().RemoveUIAtlasList( this );
				}
				if( m_Atlas != null ){
					// The whole GameObject is destroyed, which for factory-made atlases is the
					// clone.
					Object.Destroy( m_Atlas.gameObject );
				}
				m_Atlas = null;

				if( m_materialInstance != null ){
					// Only materials created by the factories are recorded here, so a shared base
					// material is never destroyed.
					Object.DestroyObject( m_materialInstance );
					m_materialInstance = null;
				}
			}

			return count;
		}

		/**
			α値マスク用.
			UIAtlas を複製し .shader 効果を シルエット化( Samurai/Unlit/Transparent Eliminate Black )させるマテリアルを適用させた
			新しいアトラスを作成します。マテリアルのインスタンスは作成しているため容量が倍増します。
		*/
		public static cUIAtlas CreateSilhouette( cUIAtlas baseUIAtlas )
		{
			// The clone starts with the base atlas's sprites and material reference.
			GameObject obj = GameObject.Instantiate( baseUIAtlas.UIAtlas.gameObject ) as GameObject;
			obj.name = baseUIAtlas.UIAtlas.name + "(Silhouette)";
			
			CSTransform.SetParent( obj, Samurai.App.cResourceManager.GetLoader().gameObject, true );

			cUIAtlas atlas = new cUIAtlas( obj.GetComponent<UIAtlas>() );

			atlas.DetermineName = baseUIAtlas.DetermineName + "(Silhouette)";

			// Copying the material keeps the shader change below from affecting the base atlas.
			atlas.UIAtlas.spriteMaterial = new Material( atlas.UIAtlas.spriteMaterial );
			atlas.m_materialInstance = atlas.UIAtlas.spriteMaterial;
			// The main texture is replaced with the material's _AlphaTex texture.
			atlas.UIAtlas.spriteMaterial.mainTexture = atlas.UIAtlas.spriteMaterial.GetTexture( "_AlphaTex" );
			atlas.UIAtlas.spriteMaterial.shader = Shader.Find( "Samurai/Unlit/Transparent Eliminate Black" );
	
			// Because the reference is added here, the owner's single Release brings the count
			// back down and triggers cleanup.
			atlas.AddReference();

			return atlas;
		}

		/**
			加算用.
			UIAtlas を複製し .shader 効果を 加算( Samurai/Unlit/Additive Colored and Alpha )させるマテリアルを適用させた
			新しいアトラスを作成します。マテリアルのインスタンスは作成しているため容量が倍増します。
		*/
		public static cUIAtlas CreateAdditive( cUIAtlas baseUIAtlas )
		{
			GameObject obj = GameObject.Instantiate( baseUIAtlas.UIAtlas.gameObject ) as GameObject;
			obj.name = baseUIAtlas.UIAtlas.name + "(Additive)";

			CSTransform.SetParent( obj, Samurai.App.cResourceManager.GetLoader().gameObject, true );

			cUIAtlas atlas = new cUIAtlas( obj.GetComponent<UIAtlas>() );

			atlas.DetermineName = baseUIAtlas.DetermineName + "(Additive)";

			atlas.UIAtlas.spriteMaterial = new Material( atlas.UIAtlas.spriteMaterial );
			atlas.m_materialInstance = atlas.UIAtlas.spriteMaterial;
			atlas.UIAtlas.spriteMaterial.shader = Shader.Find( "Samurai/Unlit/Additive Colored and Alpha" );
	
			atlas.AddReference();

			return atlas;
		}

		/**
			マスク用.
			UIAtlas を複製し .shader 効果を マスク
				( Samurai/Unlit/Transparent Colored and Alpha Mask ) させるマテリアルを適用させた
			新しいアトラスを作成します。マテリアルのインスタンスは作成しているため容量が倍増します。
		*/
		public static cUIAtlas CreateMask( cUIAtlas baseUIAtlas, Texture masktex )
		{
			GameObject obj = GameObject.Instantiate( baseUIAtlas.UIAtlas.gameObject ) as GameObject;
			obj.name = baseUIAtlas.UIAtlas.name + "(Mask)";

			CSTransform.SetParent( obj, Samurai.App.cResourceManager.GetLoader().gameObject, true );

			cUIAtlas atlas = new cUIAtlas( obj.GetComponent<UIAtlas>() );

			atlas.DetermineName = baseUIAtlas.DetermineName + "(Mask)";

			atlas.UIAtlas.spriteMaterial = new Material( atlas.UIAtlas.spriteMaterial );
			atlas.m_materialInstance = atlas.UIAtlas.spriteMaterial;
			atlas.UIAtlas.spriteMaterial.shader = Shader.Find( "Samurai/Unlit/Transparent Colored and Alpha Mask" );
			// The given texture is bound as _MaskTex on the copied material only.
			atlas.UIAtlas.spriteMaterial.SetTexture( "_MaskTex", masktex );
	
			atlas.AddReference();

			return atlas;
		}
	}
}

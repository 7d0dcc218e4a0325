/*
 * Shows one cell of a grid-split texture on the renderer by setting the main texture's UV scale
 * and offset, optionally with a different cell of a mask texture whose property name is
 * configurable. UpdateProcess turns cell indices and grid sizes into scale, offset and cell-size
 * values. UpdateMaterial writes these to the material, together with the scroll offsets from
 * TexLoopUV. Start runs both once; Update recomputes only when m_Update is set and rewrites when
 * m_Update is set or the scroll changed. OnDestroy destroys the renderer's material instances.
 */
using UnityEngine;

///////////////////////////////////////////////////////////
/// <summary>
/// テクスチャ投影関連処理クラス.
/// </summary>
///////////////////////////////////////////////////////////
namespace Samurai.App
{
	[AddComponentMenu("Samurai/Particle/TexAtlasOffset")]
	public class cMbTexAtlasOffset : aMb
	{
		//texture上の表示したい番号を指定.
		public int m_Tex_ID;
		
		//タイルの分割数を指定
		public int m_Partition_X = 1;
		public int m_Partition_Y = 1;
		public bool m_X_Tex_Reverse;
		public bool m_Y_Tex_Reverse;
		
		/// <summary>
		/// When false, the mask reuses the base cell's UVs; when true, it uses its own index and
		/// grid below.
		/// </summary>
		public bool Alpha_Partition;//どちらかを使用.
		
		public string m_Mask_tex_name = "_SubTex";//マテリアルに生成するテクスチャ名に合わせておく

		public int m_Alpha_Tex_ID;
		
		//タイルの分割数を指定
		public int m_Alpha_Partition_X = 1;
		public int m_Alpha_Partition_Y = 1;

		public bool m_X_AlphaTex_Reverse;
		public bool m_Y_AlphaTex_Reverse;

		public Texture base_change_tex;
		public Texture mask_change_tex;

		public bool mask_no_tex;

		public bool m_Update;
		public TexLoopUV m_LoopUV;
		
		/// <summary>
		/// Fraction of each cell trimmed away, half from each edge, so a 0.25-wide cell samples a
		/// width of 0.244.
		/// </summary>
		private float m_AntialiasingCut = 0.024f;
		private float m_ScaleInside_X,m_offset_X_ID  ,m_offset_pos_X;
		private float m_ScaleInside_Y,m_Tex_ID_y,m_offset_Y_ID  ,m_offset_pos_Y;
		private Vector2 m_division;
		/// <summary>
		/// Cell size handed to TexLoopUV each frame.
		/// </summary>
		private Vector2 m_limit;
		
		private float m_Alpha_ScaleInside_X,m_Alpha_offset_X_ID     ,m_Alpha_offset_pos_X;
		private float m_Alpha_ScaleInside_Y,m_Alpha_Tex_ID_y,m_Alpha_offset_Y_ID,m_Alpha_offset_pos_Y;
		private Vector2 m_Alpha_division;
		private Vector2 m_Alpha_limit;
		
		private Vector2 m_off_Scale;
		private Vector2 m_off_Offset;
		private Vector2 m_off_Alpha_Scale;
		private Vector2 m_off_Alpha_Offset;
		
		private Material m_Material;

		void UpdateProcess()
		{
			if( m_Material != null )
			{
				if( base_change_tex != null ){ m_Material.mainTexture = base_change_tex; }

				if( mask_change_tex != null ){ m_Material.SetTexture( m_Mask_tex_name , mask_change_tex ); }
				else if( mask_no_tex ){ m_Material.SetTexture( m_Mask_tex_name , null ); }
			}

			// A grid of fewer than one cell in either axis skips the calculation, which also
			// avoids dividing by zero.
			if( m_Partition_X >= 1 && m_Partition_Y >= 1 )
			{
				m_ScaleInside_X = 1.0f / (float)m_Partition_X ;

				 m_division.x     = (float)m_Tex_ID / (float)m_Partition_X;
				// The column is the index modulo the column count: index 5 on a 4-wide grid gives
				// 5/4=1.25, floor 1, column 1, U start 0.25.
				m_offset_X_ID = (float)m_Tex_ID - (float)m_Partition_X *  Mathf.Floor( m_division.x );
				m_offset_pos_X = m_offset_X_ID * m_ScaleInside_X;

				m_ScaleInside_Y = 1.0f / (float)m_Partition_Y ;
				// The row works out to (index / columns) modulo rows; index 5 on a 4x4 grid gives
				// (5%4)*4+5/4=5, then 5-4*1=1, so row 1.
				m_Tex_ID_y      = (float)( ( m_Tex_ID % m_Partition_Y) * m_Partition_Y + ( m_Tex_ID / m_Partition_X ) );
				m_division.y    = m_Tex_ID_y / (float)m_Partition_Y;
				m_offset_Y_ID   = m_Tex_ID_y - (float)m_Partition_Y * Mathf.Floor( m_division.y );
				// Rows count down from the top because V grows upward: row 1 of 4 starts at V
				// 1-(0.25+0.25)=0.5.
				m_offset_pos_Y  = ( 1.0f - ( m_offset_Y_ID * m_ScaleInside_Y + m_ScaleInside_Y ) );

				float x_rev = 1.0f,x_trans = 0.0f;
				// A flip negates the scale and shifts the offset by one cell, so the mirrored cell
				// still spans the same range.
				if( m_X_Tex_Reverse ){ x_rev = -1.0f; x_trans = m_ScaleInside_X; }

				float y_rev = 1.0f,y_trans = 0.0f;
				if( m_Y_Tex_Reverse ){ y_rev = -1.0f; y_trans = m_ScaleInside_Y; }
								
				m_off_Scale.x  = (m_ScaleInside_X - m_ScaleInside_X * m_AntialiasingCut) * x_rev;
				m_off_Scale.y  = (m_ScaleInside_Y - m_ScaleInside_Y * m_AntialiasingCut) * y_rev;
				// With 4 columns the scale is 0.25*0.976=0.244 and the offset moves inward by
				// 0.003, giving 0.253 for column 1.
				m_off_Offset.x = m_offset_pos_X + x_trans + m_ScaleInside_X * m_AntialiasingCut * 0.5f * x_rev;
				m_off_Offset.y = m_offset_pos_Y + y_trans + m_ScaleInside_Y * m_AntialiasingCut * 0.5f * y_rev;
				
				m_limit.x = 1.0f / (float)m_Partition_X;
				m_limit.y = 1.0f / (float)m_Partition_Y;

			}

			// Without a separate mask grid, the mask copies the base scale, offset and cell size,
			// and the function ends.
			if( !this.Alpha_Partition )
			{
				m_off_Alpha_Scale  = m_off_Scale;
				m_off_Alpha_Offset = m_off_Offset;
				
				m_Alpha_division = m_division;
				m_Alpha_limit    = m_limit;
				return;

			}else if( m_Partition_X     >= 1 && m_Partition_Y     >= 1
				     && m_Alpha_Partition_X >= 1 && m_Alpha_Partition_Y >= 1 )
			{

				// The separate-mask path needs both grids to have at least one cell per axis, and
				// it recomputes the base cell exactly as above.
				m_ScaleInside_X = 1.0f / (float)m_Partition_X ;

				 m_division.x     = (float)m_Tex_ID / (float)m_Partition_X;
				m_offset_X_ID = (float)m_Tex_ID - (float)m_Partition_X *  Mathf.Floor( m_division.x );
				m_offset_pos_X = m_offset_X_ID * m_ScaleInside_X;

				m_ScaleInside_Y = 1.0f / (float)m_Partition_Y ;
				m_Tex_ID_y      = (float)( ( m_Tex_ID % m_Partition_Y) * m_Partition_Y + ( m_Tex_ID / m_Partition_X ) );
				m_division.y    = m_Tex_ID_y / (float)m_Partition_Y;
				m_offset_Y_ID   = m_Tex_ID_y - (float)m_Partition_Y * Mathf.Floor( m_division.y );
				m_offset_pos_Y  = ( 1.0f - ( m_offset_Y_ID * m_ScaleInside_Y + m_ScaleInside_Y ) );

				float x_rev = 1.0f,x_trans = 0.0f;
				if( m_X_Tex_Reverse ){ x_rev = -1.0f; x_trans = m_ScaleInside_X; }

				float y_rev = 1.0f,y_trans = 0.0f;
				if( m_Y_Tex_Reverse ){ y_rev = -1.0f; y_trans = m_ScaleInside_Y; }

				Vector2 Scale;
				Scale.x  = (m_ScaleInside_X - m_ScaleInside_X * m_AntialiasingCut) * x_rev;
				Scale.y  = (m_ScaleInside_Y - m_ScaleInside_Y * m_AntialiasingCut) * y_rev;
				Vector2 offset;
				offset.x = m_offset_pos_X + x_trans + m_ScaleInside_X * m_AntialiasingCut * 0.5f * x_rev;
				offset.y = m_offset_pos_Y + y_trans + m_ScaleInside_Y * m_AntialiasingCut * 0.5f * y_rev;

				// This path also writes the base UVs straight to the renderer's material.
				GetComponent< Renderer >().material.mainTextureScale  = Scale;
				GetComponent< Renderer >().material.mainTextureOffset = offset;

				// The mask cell uses the same column, row, flip and trim steps, with the mask's
				// own index and grid.
				m_Alpha_ScaleInside_X = 1.0f / (float)m_Alpha_Partition_X ;

				 m_Alpha_division.x     = (float)m_Alpha_Tex_ID / (float)m_Alpha_Partition_X;
				m_Alpha_offset_X_ID = (float)m_Alpha_Tex_ID - (float)m_Alpha_Partition_X *  Mathf.Floor( m_Alpha_division.x );
				m_Alpha_offset_pos_X = m_Alpha_offset_X_ID * m_Alpha_ScaleInside_X;

				m_Alpha_ScaleInside_Y  = 1.0f / (float)m_Alpha_Partition_Y ;
				m_Alpha_Tex_ID_y       = (float)( ( m_Alpha_Tex_ID % m_Alpha_Partition_Y) * m_Alpha_Partition_Y + ( m_Alpha_Tex_ID / m_Alpha_Partition_X ) );
				m_Alpha_division.y     = m_Alpha_Tex_ID_y / (float)m_Alpha_Partition_Y;
				m_Alpha_offset_Y_ID    = m_Alpha_Tex_ID_y - (float)m_Alpha_Partition_Y * Mathf.Floor( m_Alpha_division.y );
				m_Alpha_offset_pos_Y   = ( 1.0f - ( m_Alpha_offset_Y_ID * m_Alpha_ScaleInside_Y + m_Alpha_ScaleInside_Y ) );

				float x_Arev = 1.0f,x_Atrans = 0.0f;
				if( m_X_AlphaTex_Reverse ){ x_Arev = -1.0f; x_Atrans = m_Alpha_ScaleInside_X; }

				float y_Arev = 1.0f,y_Atrans = 0.0f;
				if( m_Y_AlphaTex_Reverse ){ y_Arev = -1.0f; y_Atrans = m_Alpha_ScaleInside_Y; }
								
				m_off_Alpha_Scale.x  = (m_Alpha_ScaleInside_X - m_Alpha_ScaleInside_X * m_AntialiasingCut) * x_Arev;
				m_off_Alpha_Scale.y  = (m_Alpha_ScaleInside_Y - m_Alpha_ScaleInside_Y * m_AntialiasingCut) * y_Arev;
				m_off_Alpha_Offset.x = m_Alpha_offset_pos_X + x_Atrans + m_Alpha_ScaleInside_X * m_AntialiasingCut * 0.5f * x_Arev;
				m_off_Alpha_Offset.y = m_Alpha_offset_pos_Y + y_Atrans + m_Alpha_ScaleInside_Y * m_AntialiasingCut * 0.5f * y_Arev;
				
				m_limit.x  = 1.0f / (float)m_Partition_X;
				m_limit.y  = 1.0f / (float)m_Partition_Y;

				m_Alpha_limit.x = 1.0f / (float)m_Alpha_Partition_X;
				m_Alpha_limit.y = 1.0f / (float)m_Alpha_Partition_Y;
			}
		}

		void UpdateMaterial()
		{
			// Reading Renderer.material gives this renderer its own material instance.
			Material mat = GetComponent< Renderer >().material;
			if( mat != null )
			{
				mat.mainTextureScale  = m_off_Scale;
				// The TexLoopUV scroll is added on top of the cell offset and is not stored back.
				mat.mainTextureOffset = m_off_Offset + m_LoopUV.off;

				// Mask UVs are set only when the shader has the configured property.
				if( mat.HasProperty( m_Mask_tex_name ) == true )
				{
					mat.SetTextureScale(  m_Mask_tex_name , m_off_Alpha_Scale );
					mat.SetTextureOffset( m_Mask_tex_name , m_off_Alpha_Offset + m_LoopUV.aloff );
				}
			}
		}
		
		public void Start ()
		{
			// TexLoopUV is started before the first UV computation and write.
			m_LoopUV.Start();
			
			m_Material = GetComponent< Renderer >().material;
			this.UpdateProcess();
		    this.UpdateMaterial();
		}
		
		public void Update ()
		{
			if( m_Update )
			{
				this.UpdateProcess();
			}

			// TexLoopUV advances every frame with the current cell sizes, even when m_Update is
			// off.
			m_LoopUV.Update( m_limit , m_Alpha_limit );
			
			if( m_LoopUV.update || m_Update )
			{
				this.UpdateMaterial();
			}
		}

		public override void OnDestroy() 
		{
			for( int i=0 ; i<GetComponent< Renderer >().materials.Length ; ++i )
			{
				Destroy( GetComponent< Renderer >().materials[i]);
				GetComponent< Renderer >().materials[i] = null;
			}
		}
	}
}

/*
 * Shows one cell of a texture atlas split into a grid by setting the material's texture scale and
 * offset, optionally swapping in other main and mask textures first. UpdateProcess does all the
 * work. Start caches the renderer's material and runs UpdateProcess once, and Update reruns it
 * each frame only while m_Update is set. With Alpha_Partition on, _MaskTex gets its own grid, cell
 * and flip settings; otherwise it shares the main texture's window. OnDestroy destroys the
 * renderer's materials.
 */
using UnityEngine;

//==============================================================
[AddComponentMenu("Hardy/Effect/TexAtlasOffset")]
public class Eff_TexAtlasOffset : MonoBehaviour {
	// クラス定数.
	private const string MASK_TEX = "_MaskTex";

//画像の番号.
	public int m_Tex_ID;

//値の反転を行うか.
	public bool m_X_Tex_Reverse;
	public bool m_Y_Tex_Reverse;

//分割数.
	public int m_Partition_X = 1;
	public int m_Partition_Y = 1;
	
//alpha専用テクスチャの使用.
	public bool Alpha_Partition;
	
//Alpha用画像の番号.
	public int m_Alpha_Tex_ID;

//Alpha用テクスチャの反転.
	public bool m_X_AlphaTex_Reverse;
	public bool m_Y_AlphaTex_Reverse;

//Alpha用テクスチャの分割数.
	public int m_Alpha_Partition_X = 1;
	public int m_Alpha_Partition_Y = 1;
	
//切り出した際の縁を切る量.
	private float m_AntialiasingCut = 0.024f;
	
//メインテクスチャの変りとする
	public Texture base_change_tex;
	
//マスクテクスチャの変りとする
	public Texture mask_change_tex;
	
//マスクテクスチャの使用を無しとする
	public bool mask_no_tex;
	
//パラメータの算出を行うか.
	public bool m_Update;
	
//================================================
// UVのパラメータ	(offset)
    private float m_ScaleInside_X;              // 画像の格納単位.
    private float m_division_X;                 // 割る値.
    private float m_offset_X_ID;                // 紐付いたIDの取得.
	private float m_offset_pos_X;               // オフセット値.

    private float m_ScaleInside_Y;              // 画像の格納単位.
    private float m_Tex_ID_y;                   // 求めたID.
    private float m_division_Y;                 // 割る値.
    private float m_offset_Y_ID;                // 紐付いたIDの取得.
	private float m_offset_pos_Y;               // オフセット値.
	
//================================================
// UVのパラメータ(Alpha)
    private float m_Alpha_ScaleInside_X;            // 画像の格納単位.
    private float m_Alpha_division_X;               // 割る値.
    private float m_Alpha_offset_X_ID;              // 紐付いたIDの取得.
	private float m_Alpha_offset_pos_X;             // オフセット値.

    private float m_Alpha_ScaleInside_Y;            // 画像の格納単位.
    private float m_Alpha_Tex_ID_y;                 // 求めたID.
    private float m_Alpha_division_Y;               // 割る値.
    private float m_Alpha_offset_Y_ID;              // 紐付いたIDの取得.
    private float m_Alpha_offset_pos_Y;             // オフセット値.

    /// <summary>
    /// Set in Start before the first UpdateProcess call and used only for the texture swaps; the UV
    /// values go through a fresh lookup of the renderer's material.
    /// </summary>
    private Material m_Material;

	//================================================
	// 更新処理.
	private void UpdateProcess(){
		// テクスチャの差し替え.
		{
			if(base_change_tex!=null){
				m_Material.mainTexture = base_change_tex;
			}
			
			if(mask_change_tex!=null){
				m_Material.SetTexture(MASK_TEX,mask_change_tex);
			}
			else if(mask_no_tex){
				// Clearing the mask happens only when no replacement mask texture is given.
				m_Material.SetTexture(MASK_TEX,null);
			}
		}
		
//alpha専用のテクスチャを使わない場合
		if(Alpha_Partition == false){
			// With a grid size below 1 no UVs are applied, but the texture swaps above have
			// already happened.
			if(m_Partition_X >= 1 && m_Partition_Y >= 1){
				
//画像の格納単位.
				m_ScaleInside_X = 1/(float)m_Partition_X;
				// The column is the ID modulo the column count: ID 6 in a 4 by 4 grid gives 6 -
				// 4*floor(1.5) = 2, so u starts at 0.5. In the row ID,
				// (m_Tex_ID%m_Partition_Y)*m_Partition_Y is a multiple of m_Partition_Y and drops
				// out of the later modulo, so the row is (ID / columns) mod rows. ID 6 gives 9,
				// then 9 - 4*2 = 1. IDs past the last cell wrap, so ID 16 maps back to cell 0.
				m_division_X = m_Tex_ID/(float)m_Partition_X;
				
//紐付いたIDの取得.
				m_offset_X_ID = m_Tex_ID - m_Partition_X*Mathf.Floor(m_division_X);
				
//画像の端にオフセット.
				m_offset_pos_X = m_offset_X_ID*m_ScaleInside_X;

				
//画像の格納単位.
				m_ScaleInside_Y = 1/(float)m_Partition_Y;
				
//求めたID.
				m_Tex_ID_y = (m_Tex_ID%m_Partition_Y)*m_Partition_Y + m_Tex_ID/m_Partition_X;
				
//割る値.
				m_division_Y = m_Tex_ID_y/(float)m_Partition_Y;
				
//紐付いたIDの取得.
				m_offset_Y_ID = m_Tex_ID_y - m_Partition_Y*Mathf.Floor(m_division_Y);
				
//画像の縦端にオフセット.
				m_offset_pos_Y = 1.0f - ((m_offset_Y_ID*m_ScaleInside_Y)+m_ScaleInside_Y);
				
				
// 画像の格納単位.
				float scaleX = 1f;
				// Rows count down from the top of the texture, so row 1 of four starts at v = 1 -
				// (0.25 + 0.25) = 0.5.
				float offsetX = 0;
				
//横反転.
				if(m_X_Tex_Reverse){						
					// A flip uses a negative scale that starts from the cell's far edge. Column 2
					// of 4 then gets offset 0.5 + 0.25 - 0.003 = 0.747 and scale -0.244.
					scaleX = -1f;
					offsetX = m_ScaleInside_X;
				}
				
				
// 画像の格納単位.
				float scaleY = 1f;
				float offsetY = 0;
				
//縦反転.
				if(m_Y_Tex_Reverse){						
					scaleY = -1;
					offsetY = m_ScaleInside_Y;
				}

// SubUV値の取得.
                Vector2 vec;
				// m_AntialiasingCut trims this fraction of the cell, half from each edge, so
				// sampling stays off the cell borders. A 0.25 cell shrinks to 0.25 - 0.006 =
				// 0.244.
				vec.x = (m_ScaleInside_X - (m_ScaleInside_X*m_AntialiasingCut))*scaleX;
				vec.y = (m_ScaleInside_Y - (m_ScaleInside_Y*m_AntialiasingCut))*scaleY;
				
                Vector2 vecOff;
				// Half the trimmed amount is moved inward so the shrunk window stays centred. For a 0.25
				// cell that is 0.003.
				vecOff.x = (m_offset_pos_X+offsetX)+(m_ScaleInside_X*(m_AntialiasingCut*0.5f))*scaleX;
				vecOff.y = (m_offset_pos_Y+offsetY)+(m_ScaleInside_Y*(m_AntialiasingCut*0.5f))*scaleY;

// オフセット値を当てはめる.
				Material mat = this.GetComponent<Renderer>().material;
				
				// Renderer.material gives this renderer its own material instance, so other
				// renderers sharing the material are not changed.
				if(mat != null){
					mat.mainTextureScale = vec;
					mat.mainTextureOffset = vecOff;
					
					// In this branch the mask is cropped to the same cell as the main texture, but
					// only if the shader has _MaskTex.
					if(mat.HasProperty(MASK_TEX)){
						mat.SetTextureScale(MASK_TEX, vec);
						mat.SetTextureOffset(MASK_TEX, vecOff);
					}
				}
			}
		}
		else{
			
			// All four grid sizes must be at least 1, or neither texture's UVs are updated.
			if(  m_Partition_X >= 1
			  && m_Partition_Y >= 1
			  && m_Alpha_Partition_X >= 1
			  && m_Alpha_Partition_Y >= 1){
				
//================================================
// ToonUV値の算出.
				{
//画像の格納単位.
					m_ScaleInside_X = 1/(float)m_Partition_X;
					m_division_X = m_Tex_ID/(float)m_Partition_X;
					
//紐付いたIDの取得.
					m_offset_X_ID = m_Tex_ID - m_Partition_X*Mathf.Floor(m_division_X);
					
//画像の端にオフセット.
					m_offset_pos_X = m_offset_X_ID*m_ScaleInside_X;

					
//画像の格納単位.
					m_ScaleInside_Y = 1/(float)m_Partition_Y;
					
//求めたID.
					m_Tex_ID_y = (m_Tex_ID%m_Partition_Y)*m_Partition_Y + m_Tex_ID/m_Partition_X;
					
//割る値.
					m_division_Y = m_Tex_ID_y/(float)m_Partition_Y;
					
//紐付いたIDの取得.
					m_offset_Y_ID = m_Tex_ID_y - m_Partition_Y*Mathf.Floor(m_division_Y);
					
//画像の縦端にオフセット.
					m_offset_pos_Y = 1.0f - ((m_offset_Y_ID*m_ScaleInside_Y)+m_ScaleInside_Y);
					
					
// 画像の格納単位.
					float scaleX = 1f;
					float offsetX = 0;
					
//横反転.
					if(m_X_Tex_Reverse){						
						scaleX = -1f;
						offsetX = m_ScaleInside_X;
					}
					
					
// 画像の格納単位.
					float scaleY = 1f;
					float offsetY = 0;
					
//縦反転.
					if(m_Y_Tex_Reverse){						
						scaleY = -1;
						offsetY = m_ScaleInside_Y;
					}

// SubUV値の取得.
					Vector2 vec;
					vec.x = (m_ScaleInside_X - (m_ScaleInside_X*m_AntialiasingCut))*scaleX;
					vec.y = (m_ScaleInside_Y - (m_ScaleInside_Y*m_AntialiasingCut))*scaleY;
					
					Vector2 vecOff;
					vecOff.x = (m_offset_pos_X+offsetX)+(m_ScaleInside_X*(m_AntialiasingCut*0.5f))*scaleX;
					vecOff.y = (m_offset_pos_Y+offsetY)+(m_ScaleInside_Y*(m_AntialiasingCut*0.5f))*scaleY;

// オフセット値を当てはめる.
					GetComponent<Renderer>().material.mainTextureScale = vec;
					// Unlike the branch above, the mask window is not set here; it gets the alpha
					// grid's window below.
					GetComponent<Renderer>().material.mainTextureOffset = vecOff;

				}
				
//================================================
// Toon Alpha UVのパラメータ.
				{
//画像の格納単位.
					m_Alpha_ScaleInside_X = 1/(float)m_Alpha_Partition_X;
					// This uses the same cell, row and flip arithmetic as the main texture, but
					// with the alpha grid, the alpha cell ID and the alpha flip flags.
					m_Alpha_division_X = m_Alpha_Tex_ID/(float)m_Alpha_Partition_X;
					
//紐付いたIDの取得.
					m_Alpha_offset_X_ID = m_Alpha_Tex_ID - m_Alpha_Partition_X*Mathf.Floor(m_Alpha_division_X);
					
//画像の端にオフセット.
					m_Alpha_offset_pos_X = m_Alpha_offset_X_ID*m_Alpha_ScaleInside_X;

					
//画像の格納単位.
					m_Alpha_ScaleInside_Y = 1/(float)m_Alpha_Partition_Y;
					
//求めたID.
					m_Alpha_Tex_ID_y = (m_Alpha_Tex_ID%m_Alpha_Partition_Y)*m_Alpha_Partition_Y + m_Alpha_Tex_ID/m_Alpha_Partition_X;
					
//割る値.
					m_Alpha_division_Y = m_Alpha_Tex_ID_y/(float)m_Alpha_Partition_Y;
					
//紐付いたIDの取得.
					m_Alpha_offset_Y_ID = m_Alpha_Tex_ID_y - m_Alpha_Partition_Y*Mathf.Floor(m_Alpha_division_Y);
					
//画像の縦端にオフセット.
					m_Alpha_offset_pos_Y = 1.0f - ((m_Alpha_offset_Y_ID*m_Alpha_ScaleInside_Y)+m_Alpha_ScaleInside_Y);
					
					
// 画像の格納単位.
					float AscaleX = 1f;
					float AoffsetX = 0;
					
//横反転.
					if(m_X_AlphaTex_Reverse){						
						AscaleX = -1f;
						AoffsetX = m_Alpha_ScaleInside_X;
					}
					
					
// 画像の格納単位.
					float AscaleY = 1f;
					float AoffsetY = 0;
					
//縦反転.
					if(m_Y_AlphaTex_Reverse){						
						AscaleY = -1;
						AoffsetY = m_Alpha_ScaleInside_Y;
					}

// SubUV値の取得.
					Vector2 Avec;
					Avec.x = (m_Alpha_ScaleInside_X - (m_Alpha_ScaleInside_X*m_AntialiasingCut))*AscaleX;
					Avec.y = (m_Alpha_ScaleInside_Y - (m_Alpha_ScaleInside_Y*m_AntialiasingCut))*AscaleY;
					
					Vector2 AvecOff;
					AvecOff.x = (m_Alpha_offset_pos_X+AoffsetX)+(m_Alpha_ScaleInside_X*(m_AntialiasingCut*0.5f))*AscaleX;
					AvecOff.y = (m_Alpha_offset_pos_Y+AoffsetY)+(m_Alpha_ScaleInside_Y*(m_AntialiasingCut*0.5f))*AscaleY;
					
// オフセット値を当てはめる.
					Material Amat = this.GetComponent<Renderer>().material;
					
					if(Amat != null){
						if(Amat.HasProperty(MASK_TEX)){
							Amat.SetTextureScale(MASK_TEX, Avec);
							Amat.SetTextureOffset(MASK_TEX, AvecOff);
						}
					}
				}
			}
		}
	}

    private void Start()
    {
		m_Material = GetComponent<Renderer>().material;
		
		UpdateProcess();
	}
	
    private void Update(){
		// With m_Update off, the values set in Start stay until something else changes the
		// material.
		if(m_Update){
			UpdateProcess();
		}
	}

	private void OnDestroy() {
		// Each material the renderer holds is destroyed along with the component.
		for (int i = 0; i < GetComponent<Renderer>().materials.Length; ++i) {
			GameObject.Destroy(GetComponent<Renderer>().materials[i]);
			GetComponent<Renderer>().materials[i] = null;
		}
	}
}

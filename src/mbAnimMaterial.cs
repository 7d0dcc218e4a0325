/*
 * Copies m_materialColor into one or more materials every LateUpdate, in the editor as well as in
 * play, so changing that field tints them. Materials registered through Add take the place of the
 * renderer's own material. Without any registered materials, Start caches the renderer's material
 * instance instead.
 */
using UnityEngine;
using System.Collections.Generic;

//==============================================================
[AddComponentMenu("Hardy/Effect/AnimMaterial")]
[ExecuteInEditMode]
public class mbAnimMaterial : MonoBehaviour
{
	private Material				m_mat;			// 単数.
	private List<Material>  		m_matExt = null;// 複数.
	public	Color   				m_materialColor = Color.white;

	//================================================
    private void Start () {
		// With registered materials, the color field starts from the first one's color. On the
		// renderer-material path the field keeps its serialized value.
		Material mat = null;
		
		// リストが存在する場合.
		if(m_matExt != null){
			if(m_matExt.Count > 0){
				mat = m_matExt[0];
			}
		}
		else{
			if(m_mat==null){
				if(GetComponent<Renderer>()!=null){
					m_mat = GetComponent<Renderer>().material;
				}
			}
		}

		// マテリアルが存在する場合.
		if(mat != null){
			m_materialColor = mat.color;
		}
	}
	
    /// <summary>
    /// Running in LateUpdate applies the color after the frame's Update calls have changed it.
    /// </summary>
    private void LateUpdate () {
		updateMaterial();
	}
	
    private void updateMaterial () {
		// リストが存在する場合.
		if(m_matExt != null){
            foreach (Material mat in m_matExt)
            {
                mat.color = m_materialColor;
            }
		}
		else{
			if(m_mat != null){
				m_mat.color = m_materialColor;
			}
		}
	}

	//================================================
	/// <summary>
	/// 追加登録.
	/// </summary>
    public void Add(Material mat){
		// The list is created on the first Add, and from then on the renderer's own material is no
		// longer updated. Add logs mat.name, so a null mat throws.
		if(m_matExt == null){
			m_matExt = new List<Material>();
		}
		
		m_matExt.Add(mat);
		Debug.Log("add:"+mat.name);
	}
}

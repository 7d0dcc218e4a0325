/*
 * Lets a GameObject with its own Renderer take part in NGUI panel ordering. The widget fills a
 * quad with no area, and the material getter gives the renderer private copies of its materials.
 * OnUpdate keeps the render queue of those copies in step with the widget's draw call. OnDestroy
 * puts the shared materials back and destroys the copies.
 */
namespace Samurai.UI
{
	using UnityEngine;

	/// <summary>
	/// Base class for components that want to be attached alongside widgets and react to widget's OnFill event
	/// </summary>
	[AddComponentMenu("Samurai/UI/cMbUIWidget")]
	public class cMbUIWidget : UIWidget
	{
		Renderer m_Renderer;
		Material[] m_Materials;
		int m_RenderQueue = -1;

		/// <summary>
		/// 位置調整とかしなくていい！
		/// <para>高速に動けたらいいだけの{x = 10000, y = 10000} </para>
		/// </summary>
		public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
		{
			// 初期の教本と同じ頂点数。
			verts.Add(new Vector3(10000f, 10000f));
			// Four vertices at one far-off point form a single quad with no area, so the widget
			// joins a draw call without visibly drawing anything.
			verts.Add(new Vector3(10000f, 10000f));
			verts.Add(new Vector3(10000f, 10000f));
			verts.Add(new Vector3(10000f, 10000f));
			
			uvs.Add(new Vector2(0f, 0f));
			uvs.Add(new Vector2(0f, 1f));
			uvs.Add(new Vector2(1f, 1f));
			uvs.Add(new Vector2(1f, 0f));
			
			cols.Add((Color32)color);
			cols.Add((Color32)color);
			cols.Add((Color32)color);
			cols.Add((Color32)color);
		}
		
		/// <summary>
		/// Actual retrieved material.
		/// </summary>
		public override Material material
		{
			get
			{	// 一つもなかったら一応作成
				// Copies are made once, on first access, and only when a Renderer is present; each
				// copy gets a (Copy) suffix so it can be told apart from the shared asset.
				if( m_Materials == null && GetComponent<Renderer>() != null ) {
					m_Renderer = GetComponent<Renderer>();
					int materialCount = m_Renderer.sharedMaterials.Length;
					if( materialCount > 0 ) {
						m_Materials = new Material[materialCount];
						for( int i = 0; i < materialCount; i++ ) {
							m_Materials[i] = new Material( m_Renderer.sharedMaterials[i] );
							m_Materials[i].name = m_Materials[i].name + "(Copy)";
						}
					}
				}
				// 使えるならRenderer持ってる最初のMaterialを返す
				if(Application.isPlaying && m_Materials != null && m_Renderer != null) {
					if(m_Renderer.materials != m_Materials) {
						m_Renderer.materials = m_Materials;
					}
					return m_Materials[0];
				}
				return null;
			}
		}

		/// <summary>
		/// Shader of the first material.
		/// </summary>
		public override Shader shader
		{
			get
			{	// 0番目を使用
				if(m_Materials != null && m_Materials.Length > 0) {
					return m_Materials[0].shader;
				}
				if(m_Renderer != null) {
					return m_Renderer.sharedMaterials[0].shader;
				}
				return null;
			}
			// Assignments are ignored; the shader always comes from the materials.
			set
			{
			}
		}

		void OnDestroy()
		{
			// The renderer is pointed back at its shared materials before the copies are
			// destroyed, so it is not left holding destroyed materials.
			if(m_Materials != null) {
				if(m_Renderer != null) {
					m_Renderer.materials = m_Renderer.sharedMaterials;
				}
				foreach(var m in m_Materials) {
					DestroyImmediate(m);
				}
				m_Materials = null;
			}
		}

		/// <summary>
		///  Raises the update event.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
			// Keeps each copy's render queue equal to the draw call's final queue, so the renderer
			// sorts together with the rest of the panel.
			if(m_Materials != null && drawCall != null) {
				m_RenderQueue = drawCall.finalRenderQueue;
				foreach(var m in m_Materials) {
					if(m.renderQueue != m_RenderQueue) {
						m.renderQueue = m_RenderQueue;
					}
				}
			}
		}
	}
}

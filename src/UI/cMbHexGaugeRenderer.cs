/*
 * Builds, once in Start, a flat mesh of a hexagonal ring between m_InRadius and m_OutRadius,
 * tinted m_Color. The ring starts and ends at the midpoint of the top edge, so it is cut into
 * seven quads: midpoint to first corner, five corner-to-corner spans, and last corner back to the
 * midpoint. U runs from 0 to 1 around the ring, and V runs from 0 outside to 1 inside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace Samurai.UI {
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[AddComponentMenu("Samurai/UI/HexGaugeRenderer")]
	public class cMbHexGaugeRenderer : aMb {
		/// <summary>
		/// 多角形の角数
		/// </summary>
		const int Count = 6;

		/// <summary>
		/// メッシュの分解数
		/// </summary>
		const int Divide = 7;

		/// <summary>
		/// 描画対象メッシュ
		/// </summary>
		Mesh m_Mesh;

		Vector3[] m_Vertices;
		Vector2[] m_Coordes;
		int[] m_Triangles;
		Color[] m_Colors;

		bool m_Update;

		/// <summary>
		/// 描画色
		/// </summary>
		public Color m_Color = Color.white;

		/// <summary>
		/// 外径
		/// </summary>
		public float m_OutRadius = 100f;

		/// <summary>
		/// 内径
		/// </summary>
		public float m_InRadius = 80f;

		public void Start()
		{
			// メッシュを生成してMeshFilterに設定
			var mfilter = this.GetComponent<MeshFilter>();
			mfilter.mesh = m_Mesh= new Mesh();
			m_Mesh.name = "HexGauge";

			// 配列を用意
			var VSize = Divide*2+2;
			// Gives 16 vertices as outer/inner pairs and 42 indices, six per quad.
			var TSize = Divide*6;
			m_Vertices = new Vector3[VSize];
			m_Coordes = new Vector2[VSize];
			m_Colors = new Color[VSize];
			m_Triangles = new int[TSize];
			
			//　頂点位置を計算
			var cos = Mathf.Cos(Mathf.PI * (1.0f / Count));
			m_Vertices[0] = new Vector3(0, m_OutRadius * cos, 0);
			m_Vertices[1] = new Vector3(0, m_InRadius * cos, 0);
			m_Coordes[0] = new Vector2(0, 0);
			m_Coordes[1] = new Vector2(0, 1);

			// The last pair repeats the first position with U = 1, so the texture closes without
			// wrapping back to 0.
			m_Vertices[VSize-2] = new Vector3(0, m_OutRadius * cos, 0);
			m_Vertices[VSize-1] = new Vector3(0, m_InRadius * cos, 0);
			m_Coordes[VSize-2] = new Vector2(1, 0);
			m_Coordes[VSize-1] = new Vector2(1, 1);

			int j = 2;
			for (int i=0; i<Count; ++i)
			{
				// Corners sit at 30°, 90°, and so on, clockwise from +Y, with x from sin and y
				// from cos. With radius 100, corner 0 is (50, 86.6) and the edge midpoint is (0,
				// 86.6).
				var per = (0.5f + i) / Count;
				var arg = per * 2* Mathf.PI;
				var acos = Mathf.Cos(arg);
				var asin = Mathf.Sin(arg);
				m_Vertices[j] = new Vector3(m_OutRadius * asin, m_OutRadius*acos, 0);
				m_Vertices[j+1] = new Vector3(m_InRadius * asin, m_InRadius*acos, 0);
				m_Coordes[j] = new Vector2(per, 0);
				m_Coordes[j+1] = new Vector2(per, 1);
				j+=2;
			}

			for (var i = 0; i < VSize; i ++)
			{
				m_Colors[i] = m_Color;
			}

			// 三角形列を作る
			j = 0;
			for (int i=0; i<TSize; i+=6 )
			{
				m_Triangles[i]   = 0 + j;
				m_Triangles[i+1] = 2 + j;
				m_Triangles[i+2] = 1 + j;
				m_Triangles[i+3] = 2 + j;
				m_Triangles[i+4] = 3 + j;
				m_Triangles[i+5] = 1 + j;
				j += 2;
			}

			// 配列をプロパティに入れる
			m_Mesh.vertices = m_Vertices;
			m_Mesh.uv = m_Coordes;
			m_Mesh.triangles = m_Triangles;
			m_Mesh.colors = m_Colors;
		}
	}
}

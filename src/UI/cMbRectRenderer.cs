/*
 * Builds a single quad mesh in Start, m_Width by m_Height and centred on the object's origin, with
 * one colour per corner. The vertices run top-left, top-right, bottom-left, bottom-right, and they
 * form the triangles (0,1,2) and (1,3,2).
 */
using UnityEngine;

namespace Samurai.UI
{
  [RequireComponent(typeof(MeshFilter))]
  [RequireComponent(typeof(MeshRenderer))]
  [AddComponentMenu("Samurai/UI/RectRenderer")]
  public class cMbRectRenderer : aMb
  {
    public float m_Width = 1.0f;
    public float m_Height = 1.0f;
    /// <summary>
    /// One colour per vertex in the corner order above; the mesh expects exactly four, to match the
    /// vertex count.
    /// </summary>
    public Color[] m_Colors = new Color[4];

    private Mesh m_Mesh;
    private Vector3[] m_Vertices;
    private int[] m_Triangles;

    public void Start()
    {
      GetComponent<MeshFilter>().mesh = m_Mesh = new Mesh();
      m_Mesh.name = "Rect";

      m_Vertices = new Vector3[4];
      m_Triangles = new int[6];

      // 頂点座標計算
      m_Vertices[0].x = m_Vertices[2].x = -0.5f * m_Width;
      m_Vertices[1].x = m_Vertices[3].x = 0.5f * m_Width;

      m_Vertices[0].y = m_Vertices[1].y = 0.5f * m_Height;
      m_Vertices[2].y = m_Vertices[3].y = -0.5f * m_Height;

      m_Triangles[0] = 0;
      m_Triangles[1] = 1;
      m_Triangles[2] = 2;
      m_Triangles[3] = 1;
      m_Triangles[4] = 3;
      m_Triangles[5] = 2;

      m_Mesh.vertices = m_Vertices;
      m_Mesh.triangles = m_Triangles;
      m_Mesh.colors = m_Colors;
    }
  }
}

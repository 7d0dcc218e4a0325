/*
 * Draws a radar chart as a fan-shaped mesh: one centre vertex plus one rim vertex per entry of
 * m_Radar, each placed at m_Radar[i] * m_Radius. Start creates the mesh and sizes the vertex,
 * colour and index arrays once from m_Radar.Length. After that, SetRador stores a new ratio and
 * raises a dirty flag, and the next Update rebuilds only the rim positions. If m_Radar is empty,
 * Start returns before building anything, and SetRador then rejects every index. Changing the
 * length of m_Radar after Start leaves it out of step with the arrays.
 */
using UnityEngine;

namespace Samurai.UI
{
  [RequireComponent(typeof(MeshFilter))]
  [RequireComponent(typeof(MeshRenderer))]
  [AddComponentMenu("Samurai/UI/RadarRenderer")]
  public class cMbRadarRenderer : aMb
  {
    public UnityEngine.Color m_CenterColor = UnityEngine.Color.white;
    public UnityEngine.Color m_EdgeColor = UnityEngine.Color.white;
    public float m_Radius = 100.0f;
    /// <summary>
    /// One ratio per axis, scaled by m_Radius; the count of entries fixes the number of axes when
    /// Start runs.
    /// </summary>
    public float[] m_Radar = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };

    private UnityEngine.Mesh m_Mesh;
    private UnityEngine.Vector3[] m_Vertices;
    private int[] m_Triangles;
    private UnityEngine.Color[] m_Colors;
    /// <summary>
    /// Dirty flag set by SetRador and cleared by Update after the vertices are rebuilt, so several
    /// changes in one frame cost a single rebuild.
    /// </summary>
    private bool m_Update = false;

    public void Start()
    {
      int circle = m_Radar.Length;
      if (0 == circle)
      {
        return;
      }

      GetComponent<MeshFilter>().mesh = m_Mesh = new UnityEngine.Mesh();
      m_Mesh.name = "Radar";

      int vertexCount = circle + 1;

      int indexCount = circle * 3;


      m_Vertices = new UnityEngine.Vector3[vertexCount];


      m_Colors = new UnityEngine.Color[vertexCount];

      m_Triangles = new int[circle * 3];

      float rad = 0.0f;
      // Angle step between axes; with 5 entries this is 2π/5 (72 degrees).
      float unit = 2.0f * UnityEngine.Mathf.PI / circle;

      #region 頂点座標計算
      // Vertex 0 is the centre; its position stays at the default origin and only its colour is
      // set.
      m_Colors[0] = m_CenterColor;

      int tri_inc = 0;
      for (int i = 1; i <= circle; i++)
      {
        float len = m_Radar[i - 1] * m_Radius;
        // Sin for x and Cos for y puts axis 0 straight up at angle 0, and rising angles move
        // clockwise; a ratio of 1 with radius 100 gives (0, 100).
        m_Vertices[i].x = len * Mathf.Sin(rad);
        m_Vertices[i].y = len * Mathf.Cos(rad);
        rad += unit;
        m_Colors[i] = m_EdgeColor;
        // Each triangle is (0, i, i+1); the first slot of every triple keeps the array default 0,
        // the centre.
        m_Triangles[tri_inc + 1] = i;
        m_Triangles[tri_inc + 2] = i + 1;
        tri_inc += 3;
      }
      // The last triangle's third index was written as circle + 1, which is past the rim; it is
      // wrapped back to vertex 1 to close the fan.
      m_Triangles[indexCount - 1] = 1;
      #endregion

      m_Mesh.vertices = m_Vertices;
      m_Mesh.triangles = m_Triangles;
      m_Mesh.colors = m_Colors;
    }

    public void SetRador( int index, float ratio )
    {
      if( 0 <= index && index < m_Radar.Length )
      {
        m_Radar[index] = ratio;
        m_Update = true;
      }
    }

    private void SetupVertex()
    {
      int circle = m_Radar.Length;
      float rad = 0.0f;
      float unit = 2.0f * UnityEngine.Mathf.PI / circle;
      for (int i = 1; i <= circle; i++)
      {
        float len = m_Radar[i - 1] * m_Radius;
        m_Vertices[i].x = len * Mathf.Sin(rad);
        m_Vertices[i].y = len * Mathf.Cos(rad);
        rad += unit;
      }
      m_Mesh.vertices = m_Vertices;
    }

    public void Update()
    {
      if( m_Update )
      {
        SetupVertex();
        m_Update = false;
      }
    }
  }
}

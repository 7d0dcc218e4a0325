using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// [機能]
	/// 円グラフにするスプライト
	/// </summary>
	// Token: 0x020021F7 RID: 8695
	[AddComponentMenu("Samurai/UI/Round Sprite(NGUI advanced)")]
	public class cMbUIRoundSprite : aMbUISprite
	{
		// Token: 0x170019F7 RID: 6647
		// (get) Token: 0x0600D39D RID: 54173 RVA: 0x000284F3 File Offset: 0x000266F3
		// (set) Token: 0x0600D39E RID: 54174 RVA: 0x000284FB File Offset: 0x000266FB
		public int round
		{
			get
			{
				return this.m_round;
			}
			set
			{
				this.m_round = value;
			}
		}

		// Token: 0x0600D39F RID: 54175 RVA: 0x000E123C File Offset: 0x000DF43C
		public override void OnFillAdvanced(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
		{
			Vector4 rect = Vector4.zero;
			Vector4 uvRect = Vector4.zero;
			Color32 color = default(Color32);
			base.GetBaseRectInfo(ref rect, ref uvRect, ref color, verts, uvs, cols);
			verts.Clear();
			uvs.Clear();
			cols.Clear();
			// An elliptical radius from the rect, so a non-square rect gives an oval.
			Vector3 radius = new Vector3(Mathf.Abs(rect.x - rect.z) / 2f, Mathf.Abs(rect.y - rect.w) / 2f);
			Vector3 center = new Vector3(radius.x + rect.x, radius.y + rect.y);
			Vector2 uvRadius = new Vector3(Mathf.Abs(uvRect.x - uvRect.z) / 2f, Mathf.Abs(uvRect.y - uvRect.w) / 2f);
			Vector2 uvCenter = new Vector2(uvRadius.x + uvRect.x, uvRadius.y + uvRect.y);
			// Each step uses two slices, so an odd m_round adds an extra slice past 2π; 0 or less
			// draws nothing.
			for (int i = 0; i < this.m_round; i += 2)
			{
				// Vertices are emitted as center plus three rim points per step, a four-vertex
				// quad for NGUI that covers two pie slices.
				verts.Add(center);
				uvs.Add(uvCenter);
				cols.Add(color);
				float[] angles = new float[]
				{
					(float)i / (float)this.m_round * 2f * 3.1415927f,
					(float)(i + 1) / (float)this.m_round * 2f * 3.1415927f,
					(float)(i + 2) / (float)this.m_round * 2f * 3.1415927f
				};
				for (int j = 0; j < angles.Length; j++)
				{
					float angle = angles[j];
					float cos = Mathf.Cos(angle);
					float sin = Mathf.Sin(angle);
					verts.Add(new Vector3(cos * radius.x + center.x, sin * radius.y + center.y));
					uvs.Add(new Vector3(cos * uvRadius.x + uvCenter.x, sin * uvRadius.y + uvCenter.y));
					cols.Add(color);
				}
			}
		}

		// Token: 0x0400E182 RID: 57730
		[SerializeField]
		private int m_round = 24;
	}
}

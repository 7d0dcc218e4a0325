using System;

using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// [機能]
	/// 平行四辺形にするスプライト
	/// </summary>
	// Token: 0x020021BF RID: 8639
	[AddComponentMenu("Samurai/UI/Parallelogram Sprite(NGUI advanced)")]
	public class cMbUIParallelogramSprite : aMbUISprite
	{
		// Token: 0x170019E5 RID: 6629
		// (get) Token: 0x0600D23E RID: 53822 RVA: 0x000283E0 File Offset: 0x000265E0
		// (set) Token: 0x0600D23F RID: 53823 RVA: 0x000283E8 File Offset: 0x000265E8
		public eParallelogramSlope slope
		{
			get
			{
				return this.m_slope;
			}
			set
			{
				this.m_slope = value;
			}
		}

		// Token: 0x170019E6 RID: 6630
		// (get) Token: 0x0600D240 RID: 53824 RVA: 0x000283F1 File Offset: 0x000265F1
		// (set) Token: 0x0600D241 RID: 53825 RVA: 0x000283F9 File Offset: 0x000265F9
		public float slopeWidth
		{
			get
			{
				return this.m_slopeWidth;
			}
			set
			{
				this.m_slopeWidth = value;
			}
		}

		// Token: 0x170019E7 RID: 6631
		// (get) Token: 0x0600D242 RID: 53826 RVA: 0x00028402 File Offset: 0x00026602
		// (set) Token: 0x0600D243 RID: 53827 RVA: 0x0002840A File Offset: 0x0002660A
		public eParallelogramPowerType powerType
		{
			get
			{
				return this.m_powerType;
			}
			set
			{
				this.m_powerType = value;
			}
		}

		// Token: 0x170019E8 RID: 6632
		// (get) Token: 0x0600D244 RID: 53828 RVA: 0x00028413 File Offset: 0x00026613
		// (set) Token: 0x0600D245 RID: 53829 RVA: 0x0002841B File Offset: 0x0002661B
		public eParallelogramDirection direction
		{
			get
			{
				return this.m_direction;
			}
			set
			{
				this.m_direction = value;
			}
		}

		// Token: 0x170019E9 RID: 6633
		// (get) Token: 0x0600D246 RID: 53830 RVA: 0x000E0210 File Offset: 0x000DE410
		// (set) Token: 0x0600D247 RID: 53831 RVA: 0x000E0224 File Offset: 0x000DE424
		public float power
		{
			get
			{
				return this.m_power;
			}
			set
			{
				float power = this.m_power;
				this.m_power = value;
				// Clamped to 0..1; mChanged is set only when the stored value actually changes, so
				// repeated identical sets do not rebuild the geometry.
				if (this.m_power >= 1f)
				{
					this.m_power = 1f;
				}
				if (this.m_power < 0f)
				{
					this.m_power = 0f;
				}
				if (power != this.m_power)
				{
					this.mChanged = true;
				}
			}
		}

		// Token: 0x0600D248 RID: 53832 RVA: 0x00028424 File Offset: 0x00026624
		public override void OnPreFill()
		{
			// Only Simple and Sliced are allowed; other types are forced to Simple, but only
			// Simple actually draws the slant.
			if (this.type != UIBasicSprite.Type.Simple && this.type != UIBasicSprite.Type.Sliced)
			{
				this.type = UIBasicSprite.Type.Simple;
			}
		}

		// Token: 0x0600D249 RID: 53833 RVA: 0x000E027C File Offset: 0x000DE47C
		public override void OnFillAdvanced(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
		{
			if (this.type == UIBasicSprite.Type.Simple)
			{
				Vector4 rect = Vector4.zero;
				Vector4 uvRect = Vector4.zero;
				Color32 color = default(Color32);
				base.GetBaseRectInfo(ref rect, ref uvRect, ref color, verts, uvs, cols);
				float width = rect.z - rect.x;
				float height = rect.w - rect.y;
				float uvWidth = uvRect.z - uvRect.x;
				float uvHeight = uvRect.w - uvRect.y;
				// A zero width would divide by zero below, so the base geometry is kept unchanged.
				if (width == 0f)
				{
					return;
				}
				verts.Clear();
				uvs.Clear();
				// A power of 0 leaves the vertex list empty, so nothing is drawn.
				if (this.power <= 0f)
				{
					return;
				}
				if (this.power >= 1f)
				{
					this.power = 1f;
				}
				float x0 = rect.x;
				float x1 = rect.x;
				float x2 = rect.z;
				float x3 = rect.z;
				float u0 = uvRect.x;
				float u1 = uvRect.x;
				float u2 = uvRect.z;
				float u3 = uvRect.z;
				float y0 = rect.y;
				float y1 = rect.w;
				float y2 = rect.w;
				float y3 = rect.y;
				float v0 = uvRect.y;
				float v1 = uvRect.w;
				float v2 = uvRect.w;
				float v3 = uvRect.y;
				if (this.direction == eParallelogramDirection.Horizontal)
				{
					// Converts the slope width from pixels to UV units; for example width 200, UV
					// width 0.5 and slope 20 give 0.05.
					float uvSlopeX = uvWidth * this.m_slopeWidth / width;
					// Lerps the visible fraction from slopeWidth/width at power 0 up to 1 at power
					// 1; for example slope 20, width 200 and power 0.5 give 0.1*0.5 + 0.5 = 0.55.
					float rateX = this.m_slopeWidth / width * (1f - this.power) + 1f * this.power;
					// LEFT anchors the shape at the left edge (rect.x) and grows it rightward; the
					// other branch anchors it at rect.z.
					if (this.powerType == eParallelogramPowerType.Left)
					{
						if (this.slope == eParallelogramSlope.LeftSlope)
						{
							x0 = rect.x + this.m_slopeWidth;
							x1 = rect.x;
							x2 = rect.x - this.m_slopeWidth + rateX * width;
							x3 = rect.x + rateX * width;
							u0 = uvRect.x + uvSlopeX;
							u1 = uvRect.x;
							u2 = uvRect.x - uvSlopeX + rateX * uvWidth;
							u3 = uvRect.x + rateX * uvWidth;
						}
						else
						{
							x0 = rect.x;
							x1 = rect.x + this.m_slopeWidth;
							x2 = rect.x + rateX * width;
							x3 = rect.x - this.m_slopeWidth + rateX * width;
							u0 = uvRect.x;
							u1 = uvRect.x + uvSlopeX;
							u2 = uvRect.x + rateX * uvWidth;
							u3 = uvRect.x - uvSlopeX + rateX * uvWidth;
						}
					}
					else if (this.slope == eParallelogramSlope.LeftSlope)
					{
						x0 = rect.z + this.m_slopeWidth - rateX * width;
						x1 = rect.z - rateX * width;
						x2 = rect.z - this.m_slopeWidth;
						x3 = rect.z;
						u0 = uvRect.z + uvSlopeX - rateX * uvWidth;
						u1 = uvRect.z - rateX * uvWidth;
						u2 = uvRect.z - uvSlopeX;
						u3 = uvRect.z;
					}
					else
					{
						x0 = rect.z - rateX * width;
						x1 = rect.z + this.m_slopeWidth - rateX * width;
						x2 = rect.z;
						x3 = rect.z - this.m_slopeWidth;
						u0 = uvRect.z - rateX * uvWidth;
						u1 = uvRect.z + uvSlopeX - rateX * uvWidth;
						u2 = uvRect.z;
						u3 = uvRect.z - uvSlopeX;
					}
				}
				else
				{
					float uvSlopeY = uvHeight * this.m_slopeWidth / height;
					// Same blend on the vertical axis; a zero height is not guarded here and would
					// divide by zero.
					float rateY = this.m_slopeWidth / height * (1f - this.power) + 1f * this.power;
					if (this.powerType == eParallelogramPowerType.Left)
					{
						if (this.slope == eParallelogramSlope.LeftSlope)
						{
							y0 = rect.y;
							y1 = rect.y + rateY * height - this.m_slopeWidth;
							y2 = rect.y + rateY * height;
							y3 = rect.y + this.m_slopeWidth;
							v0 = uvRect.y;
							v1 = uvRect.y + rateY * uvHeight - uvSlopeY;
							v2 = uvRect.y + rateY * uvHeight;
							v3 = uvRect.y + uvSlopeY;
						}
						else
						{
							y0 = rect.y + this.m_slopeWidth;
							y1 = rect.y + rateY * height;
							y2 = rect.y - this.m_slopeWidth + rateY * height;
							y3 = rect.y;
							v0 = uvRect.y + uvSlopeY;
							v1 = uvRect.y + rateY * uvHeight;
							v2 = uvRect.y - uvSlopeY + rateY * uvHeight;
							v3 = uvRect.y;
						}
					}
					else if (this.slope == eParallelogramSlope.LeftSlope)
					{
						y0 = rect.w - this.m_slopeWidth;
						y1 = rect.w - rateY * height;
						y2 = rect.w - rateY * height + this.m_slopeWidth;
						y3 = rect.w;
						v0 = uvRect.w - uvSlopeY;
						v1 = uvRect.w - rateY * uvHeight;
						v2 = uvRect.w - rateY * uvHeight + uvSlopeY;
						v3 = uvRect.w;
					}
					else
					{
						y0 = rect.w;
						y1 = rect.w - rateY * height + this.m_slopeWidth;
						y2 = rect.w - rateY * height;
						y3 = rect.w - this.m_slopeWidth;
						v0 = uvRect.w;
						v1 = uvRect.w - rateY * uvHeight + uvSlopeY;
						v2 = uvRect.w - rateY * uvHeight;
						v3 = uvRect.w - uvSlopeY;
					}
				}
				// Each vertex's UV is offset by the same amount as its position, so the texture
				// shears with the shape instead of stretching.
				verts.Add(new Vector3(x0, y0));
				verts.Add(new Vector3(x1, y1));
				verts.Add(new Vector3(x2, y2));
				verts.Add(new Vector3(x3, y3));
				uvs.Add(new Vector2(u0, v0));
				uvs.Add(new Vector2(u1, v1));
				uvs.Add(new Vector2(u2, v2));
				uvs.Add(new Vector2(u3, v3));
			}
		}

		// Token: 0x0400E05E RID: 57438
		[SerializeField]
		private float m_slopeWidth;

		// Token: 0x0400E05F RID: 57439
		[SerializeField]
		private eParallelogramSlope m_slope;

		// Token: 0x0400E060 RID: 57440
		[SerializeField]
		private eParallelogramPowerType m_powerType;

		// Token: 0x0400E061 RID: 57441
		[SerializeField]
		private eParallelogramDirection m_direction;

		// Token: 0x0400E062 RID: 57442
		[SerializeField]
		private float m_power = 1f;
	}
}

/*
 * Shares fog, alpha fog and ambient settings with all shaders through global vectors. Each enabled
 * root is added to a static list, and only the first entry pushes its values, at Start and on
 * every OnGUI call. The values of other roots take effect only once they reach the front of the
 * list.
 */
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai
{
	namespace ThreeD
	{
		/// <summary>
		/// ルート制御
		/// </summary>
		[AddComponentMenu("Samurai/3D/Root")]
		[ExecuteInEditMode]
		public class cMb3DRoot : aMb
		{
			public float	FogStart = 100000.0f;
			public float	FogEnd = 100000.0f;
			public Color	FogColor = Color.white;
			public float	AlphaFogStart = 100000.0f;
			public float	AlphaFogEnd = 100000.0f;
			public float	AlphaFogAll = 1.0f;
			//	シーングローバルに塗るアンビエント色
			public Color	FieldAmbient = Color.white;
			
			/// <summary>
			/// リスト
			/// </summary>
			public static System.Collections.Generic.List<cMb3DRoot> list = new System.Collections.Generic.List<cMb3DRoot>();
	
			/// <summary>
			/// 開始処理
			/// </summary>
			protected virtual void OnEnable()
			{
				list.Add(this);
			}
	
			/// <summary>
			/// 終了処理
			/// </summary>
			protected virtual void OnDisable()
			{
				// Removing the front root promotes the next root in the list.
				list.Remove(this);
			}

			/// <summary>
			/// 開始
			/// </summary>
			public void Start()
			{
				if (this == list[0])
				{
					UpdateAlphaFog();
					UpdateFog();
					UpdateFieldAmbient();
				}
			}
			
			/// <summary>
			/// GUI描画
			/// </summary>
			public void OnGUI()
			{
				if (this == list[0])
				{
					UpdateAlphaFog();
					UpdateFog();
					UpdateFieldAmbient();
				}
			}
	
			/// <summary>
			/// アルファフォグの更新
			/// </summary>
			public void UpdateAlphaFog()
			{
				Vector4 v;
				v.x = AlphaFogStart;
				// y holds the reciprocal of the fade range. Start 10 and end 30 give 0.05, while
				// an end that is not beyond the start gives 0.01.
				v.y = (AlphaFogEnd > AlphaFogStart) ? (1.0f / (AlphaFogEnd - AlphaFogStart)) : 0.01f;
				v.z = AlphaFogAll;
				v.w = 0.0f;
				Shader.SetGlobalVector("_AlphaFogParam", v);
			}
	
			/// <summary>
			/// フォグの更新
			/// </summary>
			public void UpdateFog()
			{
				Vector4	v;
				v.x	= FogStart;
				v.y	= FogEnd;
				v.z	= 0.0f;	//	未使用
				v.w	= 0.0f;
				Shader.SetGlobalVector("_FogParam", v);
				Shader.SetGlobalVector("_FogColor", FogColor);
			}
	
			/// <summary>
			/// 環境光の更新
			/// </summary>
			public void UpdateFieldAmbient()
			{
				Shader.SetGlobalVector("_FieldAmbient", FieldAmbient);
			}
		}
	}
}

/*
 * Wraps one scene renderer so that its materials can be counted and fetched, have their shaders
 * swapped and put back, and be released, all through a material proxy built on first use. Each
 * material accessor calls BackupMaterials first, so the proxy exists before it is read. The
 * animation classes call SetUp with field or actor settings to find one material by name among
 * that object's RendererList. They then call Update each tick to write a scrolling or swaying
 * texture offset into that material, and call Release to free it through the owning cRenderer.
 * cUVAnimation2 can aim the offset at a named texture property instead of the main texture.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App.ActorSettings
{
    [System.Serializable]
    public class cRenderer : System.ICloneable
    {
        [SerializeField]
        private string m_Label;

        [SerializeField]
        private string m_Name;

        [SerializeField]
        private Transform m_Transform;

        /// <summary>
        /// Private and not marked SerializeField, so it is never saved. BackupMaterials creates it
        /// and ReleaseMaterials clears it.
        /// </summary>
        private cMaterialsProxy m_MaterialsProxy = null;

        private cMbActorSettings m_Parent = null;

        private Material m_AlphaMaterial = null;

        /// <summary>
        /// The name is copied from the transform once, here. A null transform throws at the name
        /// read.
        /// </summary>
        public cRenderer(Transform transform)
        {
            m_Label = string.Empty;
            m_Transform = transform;
            m_Name = m_Transform.name;
        }

        /// <summary>
        /// Shallow copy: the clone shares the same proxy, parent and transform objects as the
        /// source.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
		
		public string Label
		{
			get { return this.m_Label; }
			set { this.m_Label = value; }
		}

        public cMbActorSettings Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        /// <summary>
        /// A null assignment keeps the old m_Name, so SetTransform can later find the object again
        /// by that name.
        /// </summary>
        public Transform transform
		{
			get { return this.m_Transform; }
			set { 
				this.m_Transform = value;
				if(value != null)
				{
					this.m_Name = m_Transform.name;
				}
			}
		}

        /// <summary>
        /// Does nothing when a transform is already set. Otherwise it walks the hierarchy under
        /// gameObject and binds every object whose name equals m_Name. The callback never stops at
        /// the first match, so when names repeat, the last match visited is kept.
        /// </summary>
        public void SetTransform(GameObject gameObject)
        {
            if (m_Transform == null)
            {
                cUtility.GameObjectRecursiveProcessFromParent(gameObject, (obj) => {
                    if (obj.name == this.m_Name)
                    {
                        m_Transform = obj.transform;
                    }
                });
            }
        }

		public string name
		{
			get { return this.m_Name; }
			set { this.m_Name = value; }
		}
        /// <summary>
        /// The proxy is built once from the Renderer component on the transform's GameObject.
        /// Modify then runs on every call. With no transform, no proxy is created.
        /// </summary>
        void BackupMaterials()
        {
            if (m_Transform != null)
            {
                if (m_MaterialsProxy == null)
                {  
                    m_MaterialsProxy = new cMaterialsProxy(m_Transform.gameObject.GetComponent<Renderer>());
                }
                m_MaterialsProxy.Modify();
            }
        }
        /// <summary>
        /// マテリアル数
        /// </summary>
        /// <returns></returns>
        public int GetMaterialCount()
        {
            // Returns 0 when there is no transform, because then no proxy is created.
            BackupMaterials();
            if (m_MaterialsProxy != null) return m_MaterialsProxy.Count;
           return 0;
        }

        /// <summary>
        /// マテリアル取得
        /// </summary>
        /// <param name="material_index"></param>
        /// <returns></returns>
        public Material GetMaterial(int material_index)
        {
            BackupMaterials();
            return m_MaterialsProxy.Get(material_index);
        }

        /// <summary>
        /// 共有マテリアル取得
        /// </summary>
        /// <param name="material_index"></param>
        /// <returns></returns>
        public Material GetSharedMaterial(int material_index)
        {
            BackupMaterials();
            return m_MaterialsProxy.GetShared(material_index);
        }

        /// <summary>
        /// マテリアルのアルファ用シェーダ用に交換
        /// </summary>
        /// <param name="material_index"></param>
        /// <param name="shaderName"></param>
        public Material ChangeMaterialExtraShader(int material_index, string shaderName)
        {
            BackupMaterials();
            // An unknown shader name returns null and leaves the material unchanged. A found
            // shader is put on the material that Get returns, in place.
            Shader shader = Shader.Find(shaderName);
            if (shader != null)
            {
                Material mat = m_MaterialsProxy.Get(material_index);
                mat.shader = shader;
                return mat;
            }
            return null;
        }

        /// <summary>
        /// マテリアルを元のシェーダに戻す
        /// </summary>
        /// <param name="material_index"></param>
        public Material ChangeMaterialBackupedShader(int material_index)
        {
            BackupMaterials();
            // The shader name is taken from the shared material and looked up again with
            // Shader.Find. The instance material from Get then gets that shader back. Null results
            // if the shared material is missing or the shader can't be found by name.
            Material mat = m_MaterialsProxy.GetShared(material_index);
            if (mat != null)
            {
                Shader shader = Shader.Find(mat.shader.name);
                if (shader != null)
                {
                    Material instanceMaterial = m_MaterialsProxy.Get(material_index);
                    instanceMaterial.shader = shader;
                    return instanceMaterial;
                }
            }
            return null;
        }


        public void RestoreMaterials()
        {
            BackupMaterials();
            m_MaterialsProxy.Restore();
        }

        /// <summary>
        /// Clearing the field means the next material access builds a new proxy. A second call does
        /// nothing.
        /// </summary>
        public void ReleaseMaterials()
        {
            if (m_MaterialsProxy != null)
            {
                m_MaterialsProxy.Release();
                m_MaterialsProxy = null;
            }
        }
    }

    [System.Serializable]
    public class cUVAnimation
    {
        [SerializeField]
        public string MaterialName;
        [SerializeField]
        public float U;
        [SerializeField]
        public float V;
        [SerializeField]
        public bool Global;
        /// <summary>
        /// The material chosen by SetUp. While it is null, Update does nothing.
        /// </summary>
        protected Material m_Material;
        protected cRenderer m_Renderer;
        /// <summary>
        /// Scroll position kept in [0,1) on each axis. In local mode it is also the running total
        /// that each Update adds to.
        /// </summary>
        protected Vector2 m_UV;
        protected Vector2 m_Offset;
        protected float m_Time;

        public Vector2 Offset { get { return m_Offset; } set { m_Offset = value; } }
        public Vector2 UV { get { return m_UV; } }

        public cUVAnimation()
        {
 	    }

        /// <summary>
        /// Only a material named MaterialName plus " (Instance)" matches, the suffix Unity gives
        /// per-renderer material copies. For example, "Water" matches "Water (Instance)". The first
        /// match in list order wins, and both loops stop there. m_Material is not cleared
        /// beforehand, so a failed search keeps any earlier match.
        /// </summary>
        void SetUp(List<cRenderer> Renderers)
        {
            foreach (cRenderer Renderer in Renderers)
            {
                int Count = Renderer.GetMaterialCount();
                for (int i = 0; i < Count; i++)
                {
                    var Mat = Renderer.GetMaterial(i);
                    if (Mat.name == MaterialName + " (Instance)")
                    {
                        m_Material = Mat;
                        m_UV = default(Vector2);
                        m_Offset = default(Vector2);
                        m_Renderer = Renderer;
                        break;
                    }
                }
                if (m_Material != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// A null settings object or a null MaterialName leaves the animation inactive.
        /// </summary>
        public void SetUp(cMbFieldSettings Settings)
        {
            // 時間軸、UV、Materialがなかった時の回避
            if (Settings == null) return;
            if (MaterialName == null) return;
            SetUp(Settings.RendererList);
        }

        public void SetUp(cMbActorSettings Settings)
        {
            // 時間軸、UV、Materialがなかった時の回避
            if (Settings == null) return;
            if (MaterialName == null) return;  
            SetUp(Settings.RendererList);
        }

        public virtual void Update()
        {
            // 時間軸、UV、Materialがなかった時の回避
            if (m_Material != null)
            {
                // Global mode rebuilds the offset from the absolute Time.frame, so every instance
                // with the same speeds stays in step. For example, U = 0.01 at frame 250 gives
                // 2.5, which Mathf.Repeat wraps to 0.5. Local mode instead adds U times
                // Time.deltaFrame to its own m_UV, which SetUp reset to zero.
                if (Global)
                {
                    var time = Time.frame;
                    m_UV.x = Mathf.Repeat(U * time, 1.0f);
                    m_UV.y = Mathf.Repeat(V * time, 1.0f);
                    // m_Offset is added after wrapping, so the final offset can leave the [0,1)
                    // range.
                    m_Material.mainTextureOffset = m_UV + m_Offset;
                }
                else
                {
                    m_UV.x = Mathf.Repeat(m_UV.x + U * Time.deltaFrame, 1.0f);
                    m_UV.y = Mathf.Repeat(m_UV.y + V * Time.deltaFrame, 1.0f);
                    m_Material.mainTextureOffset = m_UV + m_Offset;
                }
            }
        }

        /// <summary>
        /// Materials are freed through the renderer's ReleaseMaterials, not one material at a time.
        /// Any other animation bound to the same cRenderer is affected too.
        /// </summary>
        public void Release()
        {
            if (m_Renderer != null)
            {
                m_Renderer.ReleaseMaterials();
            }
        }
    }

    [System.Serializable]
    public class cUVAnimation2 : cUVAnimation
    {
        /// <summary>
        /// Used only when TexturePropertyUse is true and the material has this property.
        /// </summary>
        [SerializeField]
        public string TexturePropertyName = "_SubTex";
        [SerializeField]
        bool TexturePropertyUse = false;

        public cUVAnimation2()
        {
        }

        public override void Update()
        {
            // 時間軸、UV、Materialがなかった時の回避
            if (m_Material != null)
            {
                if (Global)
                {
                    var time = Time.frame;
                    m_UV.x = Mathf.Repeat(U * time, 1.0f);
                    m_UV.y = Mathf.Repeat(V * time, 1.0f);
                    // If the property is absent, the offset silently goes to the main texture
                    // instead, just as in the base class. The timing is the same as in the base
                    // Update.
                    if (TexturePropertyUse && m_Material.HasProperty(TexturePropertyName))
                    {
                        m_Material.SetTextureOffset(TexturePropertyName, m_UV + m_Offset);
                    }
                    else
                    {
                        m_Material.mainTextureOffset = m_UV + m_Offset;
                    }
                }
                else
                {
                    m_UV.x = Mathf.Repeat(m_UV.x + U * Time.deltaFrame, 1.0f);
                    m_UV.y = Mathf.Repeat(m_UV.y + V * Time.deltaFrame, 1.0f);
                    if (TexturePropertyUse && m_Material.HasProperty(TexturePropertyName))
                    {
                        // テクスチャプロパティあり
                        m_Material.SetTextureOffset(TexturePropertyName, m_UV + m_Offset);
                    }
                    else
                    {
                        // 通常のオフセット設定
                        m_Material.mainTextureOffset = m_UV + m_Offset;
                    }
                }
            }
        }
   }

   //---------------------------------------------------------
    [System.Serializable]
    public class cUVAnimationSway
    {
        /// <summary>
        /// Sways the offset back and forth along a sine curve instead of scrolling it, with a
        /// separate amplitude and period on each axis. The material is found the same way as in
        /// cUVAnimation.
        /// </summary>
        [SerializeField]
        public string MaterialName;
        [SerializeField]
        public float AmplitudeU;
        [SerializeField]
        public float PeriodU;
        [SerializeField]
        public float AmplitudeV;
        [SerializeField]
        public float PeriodV;
        [SerializeField]
        public bool Global;
        private Material m_Material;
        private cRenderer m_Renderer;
        private Vector2 m_UV;
        private Vector2 m_Offset;
        /// <summary>
        /// Phase of each axis in [0,1), used only in local mode.
        /// </summary>
        private Vector2 m_Time;

        public Vector2 Offset { get { return m_Offset; } set { m_Offset = value; } }
        public Vector2 UV { get { return m_UV; } }

        public cUVAnimationSway()
        {
 	    }

        /// <summary>
        /// Unlike cUVAnimation, m_UV is not reset here; only the offset and the phase are.
        /// </summary>
        void SetUp(List<cRenderer> Renderers)
        {
            foreach (cRenderer Renderer in Renderers)
            {
                int Count = Renderer.GetMaterialCount();
                for (int i = 0; i < Count; i++)
                {
                    var Mat = Renderer.GetMaterial(i);
                    if (Mat.name == MaterialName + " (Instance)")
                    {
                        m_Material = Mat;
                        m_Offset = default(Vector2);
                        m_Time = default(Vector2);
                        m_Renderer = Renderer;
                        break;
                    }
                }
                if (m_Material != null)
                {
                    break;
                }
            }
        }

        public void SetUp(cMbFieldSettings Settings)
        {
            // 時間軸、UV、Materialがなかった時の回避
            if (Settings == null) return;
            if (MaterialName == null) return;
            SetUp(Settings.RendererList);
        }

        public void SetUp(cMbActorSettings Settings)
        {
            // 時間軸、UV、Materialがなかった時の回避
            if (Settings == null) return;
            if (MaterialName == null) return;
            SetUp(Settings.RendererList);
        }

        public void Update()
        {
            // 時間軸、UV、Materialがなかった時の回避
            if (m_Material != null)
            {
                if (Global)
                {
                    // An axis whose period is zero or negative is skipped and keeps its last m_UV
                    // value, which starts at zero. For example, PeriodU = 2 at Time.time 0.5 gives
                    // phase 0.25 and sin(π/2) = 1, so u equals AmplitudeU.
                    if (PeriodU > 0.0f)
                    {
                        float t = Mathf.Repeat(Time.time / PeriodU, 1.0f);
                        m_UV.x = Mathf.Sin(Mathf.PI * 2.0f * t) * AmplitudeU;
                    }
                    if (PeriodV > 0.0f)
                    {
                        float t = Mathf.Repeat(Time.time / PeriodV, 1.0f);
                        m_UV.y = Mathf.Sin(Mathf.PI * 2.0f * t) * AmplitudeV;
                    }
                    m_Material.mainTextureOffset = m_UV + m_Offset;
                }
                else
                {
                    // Local mode advances each phase by Time.deltaTime divided by the period and
                    // wraps it, so the swing starts from phase zero after SetUp and not from the
                    // global clock.
                    if (PeriodU > 0.0f)
                    {
                        m_Time.x = Mathf.Repeat(m_Time.x + Time.deltaTime / PeriodU, 1.0f);
                        m_UV.x = Mathf.Sin(Mathf.PI * 2.0f * m_Time.x) * AmplitudeU;
                    }
                    if (PeriodV > 0.0f)
                    {
                        m_Time.y = Mathf.Repeat(m_Time.y + Time.deltaTime / PeriodV, 1.0f);
                        m_UV.y = Mathf.Sin(Mathf.PI * 2.0f * m_Time.y) * AmplitudeV;
                    }
                    m_Material.mainTextureOffset = m_UV + m_Offset;
                }
            }
        }

        /// <summary>
        /// This releases materials through the shared cRenderer, the same way cUVAnimation.Release
        /// does.
        /// </summary>
        public void Release()
        {
            if (m_Renderer != null)
            {
                m_Renderer.ReleaseMaterials();
            }
        }
    }
}

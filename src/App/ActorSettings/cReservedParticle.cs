/*
 * Holds the serialized settings for one particle effect and spawns instances from them. The
 * settings cover the prefab, the attach bone, the offset, scale, roll and pitch. Initialize and
 * Uninitialize forward to the prefab's cMbParticleController, and Initialize raises isInitialized
 * through a callback. InstantiateReservedParticle finds the attach bone by name inside a base
 * object and creates the particle on a layer chosen by eLayerParticle. It then either parents the
 * particle to the bone or places it once in world space. InstantiateReservedParticleUI instead
 * spawns the particle at a screen point, on the camera's layer.
 */
using System;
using System.Collections;
using System.Diagnostics;

using UnityEngine;

namespace Samurai.App.ActorSettings
{
	[Serializable]
	public class cReservedParticle
	{
		/// <summary>
		/// Follow takes the layer of the passed game object, or Action3D when none is passed. The
		/// other two force their own layer and, when there is a node, wrap it in a trace container.
		/// </summary>
		public enum eLayerParticle
		{
			Follow,
			Action3D,
			Action3D2nd,
		}

		[SerializeField] private string m_Label;
		[SerializeField] GameObject m_ParticlePrefab;	// パーティクルのプレハブ
		[SerializeField] string m_PrefabPath;			// パーティクルのプレハブへのパス
		[SerializeField] Transform m_Node;				// アタッチするボーン
		[SerializeField] string m_Name;					// アタッチするボーンの名前
		[SerializeField] bool m_NodeAttach;				// アタッチするかどうか
		[SerializeField] bool m_OnAwake;				// プレハブ読み込み直後に再生するか否か
		[SerializeField] Vector3 m_Offset = new Vector3();// アタッチする位置オフセット
		[SerializeField] float m_LocalScale = 1.0f;		// パーティクルの大きさ

		[SerializeField] float m_Roll = 0.0f;		// パーティクルのロール
		[SerializeField] float m_Pitch = 0.0f;		// パーティクルのピッチ

		/// <summary>
		/// Not serialized and not set by the copy constructor, so each new instance starts
		/// uninitialized.
		/// </summary>
		bool m_isInitialized = false;

		public cReservedParticle() {}

		/// <summary>
		/// Copies every setting from p except the node, which comes from t. The bone name is read
		/// from t, or left empty when t is null.
		/// </summary>
		public cReservedParticle(cReservedParticle p, Transform t)
		{
			this.m_Label = p.Label;
			this.m_ParticlePrefab = p.ParticlePrefab;
			this.m_PrefabPath = p.PrefabPath;
			this.m_Node = t;
			this.m_Name = (t != null) ? t.name : string.Empty;
			this.m_NodeAttach = p.NodeAttach;
			this.m_OnAwake = p.OnAwake;
			this.m_Offset = p.Offset;
			this.m_Roll = p.Roll;
			this.m_Pitch = p.Pitch;
			this.m_LocalScale = p.LocalScale;
		}

		public string PrefabPath
		{
			get { return this.m_PrefabPath; }
			set { this.m_PrefabPath = value; }
		}

		public string Label
		{
			get { return this.m_Label; }
			set { this.m_Label = value; }
		}
		public GameObject ParticlePrefab
		{
			get { return this.m_ParticlePrefab; }
			set { this.m_ParticlePrefab = value; }
		}

		public Transform Node	// アタッチするボーン
		{
			get { return this.m_Node; }
			// Writing the node also rewrites the stored bone name, so the name lookup in
			// InstantiateReservedParticle stays in step with the node last set.
			set {
				this.m_Node = value;
				this.m_Name = (m_Node != null) ? m_Node.name : string.Empty;
			}
		}

		public string name	// アタッチするボーンの名前
		{
			get { return this.m_Name; }
			set { this.m_Name = value; }
		}

		public bool NodeAttach	// アタッチするかどうか
		{
			get { return this.m_NodeAttach; }
			set { this.m_NodeAttach = value; }
		}

		public bool OnAwake		// プレハブ読み込み直後に再生するか否か
		{
			get { return this.m_OnAwake; }
			set { this.m_OnAwake = value; }
		}

		public Vector3 Offset	// アタッチする位置オフセット
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

		public float Roll	// パーティクルのロール
		{
			get { return m_Roll; }
			set { m_Roll = value; }
		}

		public float Pitch	// パーティクルのピッチ
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public float LocalScale	// パーティクルの大きさ
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public bool isInitialized
		{
			get { return m_isInitialized; }
			set { m_isInitialized = value; }
		}

		/// <summary>
		/// Returns the controller's own enumerator. The flag is set only inside the callback handed
		/// to it, so it stays false until that callback runs. Expects the prefab to carry a
		/// cMbParticleController.
		/// </summary>
		public IEnumerator Initialize()
		{
			cMbParticleController pc = m_ParticlePrefab.GetComponent<cMbParticleController>();
			return pc.Initialize(cResourceManager.GetMb(), () => 
			{
				m_isInitialized = true;
			});
		}

        public void Uninitialize()
        {
            cMbParticleController pc = m_ParticlePrefab.GetComponent<cMbParticleController>();
			pc.Uninitialize();
        }

		//! particle resvervedParticle を生成する
		public void InstantiateReservedParticle(GameObject gameObject, out Transform trans, out cMbParticleController controller, GameObject baseGameObject, eLayerParticle LayerParticle)
		{
			GameObject node = null;
			if(baseGameObject != null)
			{
				// Each object in the base hierarchy whose name equals the stored bone name becomes
				// the node. With several matches the last one visited wins; with none, the earlier
				// node is kept.
				cUtility.GameObjectRecursiveProcessFromParent(baseGameObject, (GameObject obj) =>
				{
					if(obj.name == this.name)
					{
						this.Node = obj.transform;
					}
				});
			}
			// node and trans are set only when a game object is given, which is why the later
			// steps test node or trans before using them.
			if(gameObject != null)
			{
				node = (this.Node != null) ? this.Node.gameObject : gameObject; 
				trans = (this.Node != null) ? this.Node.transform : gameObject.transform;
			}
			else
			{
				trans = null;
			}

			// パーティクルをくっつけるための親オブジェクト生成
			GameObject container;
			// For non-Follow layers the particle is parented not to the bone but to a new Trace_
			// container whose cMbTraceTransform targets the bone.
			if(LayerParticle != eLayerParticle.Follow && node != null)
			{
				container = new GameObject(@"Trace_" + node.name);
				container.AddComponent<Samurai.ThreeD.cMbTraceTransform>();
				container.GetComponent<Samurai.ThreeD.cMbTraceTransform>().Target = node.transform;

				node = container;
			}
			
			cResourceManager rm = cResourceManager.GetInstance();
			if(rm != null)
			{
				switch(LayerParticle)
				{
					// Follow and any other value share this branch, taking the layer from the
					// passed game object.
					case eLayerParticle.Follow:
					default:
						if(gameObject == null)
						{
							controller = rm.InstantiateParticle(ParticlePrefab,Vector3.zero,Quaternion.identity,eLayer.Action3D);
						}else{
							controller = rm.InstantiateParticle(ParticlePrefab,Vector3.zero,Quaternion.identity,(eLayer)gameObject.layer);
						}
						break;
					case eLayerParticle.Action3D:
						controller = rm.InstantiateParticle(ParticlePrefab,Vector3.zero,Quaternion.identity,eLayer.Action3D);
						break;
					case eLayerParticle.Action3D2nd:
						controller = rm.InstantiateParticle(ParticlePrefab,Vector3.zero,Quaternion.identity,eLayer.Action3D2nd);
						break;
				}
			}
			else
			{
				// Without a resource manager, the prefab is cloned directly and no layer is
				// applied.
				GameObject particleObject = GameObject.Instantiate(ParticlePrefab) as GameObject;
				controller = particleObject.GetComponent<cMbParticleController>();
			}

			// パーティクルの回転生成
			Quaternion qRoll = Quaternion.AngleAxis(m_Roll, Vector3.forward);
			// Roll turns about the forward axis and pitch about the left axis, both in degrees.
			// They are applied after the node rotation, roll first, then pitch.
			Quaternion qPitch = Quaternion.AngleAxis(m_Pitch, Vector3.left);

			// 回転
			Quaternion nodeRotation = (trans != null) ? trans.rotation : Quaternion.identity;

			// 場所指定
			Vector3 nodePosition = (trans != null) ? trans.position : Vector3.zero;

			// オフセット
			Vector3 offset = (trans != null) ? nodeRotation * Offset : Offset;

			// A non-null node means a game object was given, so trans is non-null inside this
			// block.
			if(this.NodeAttach && node != null)
			{
				if(controller.ParentAttachRotation)
				{
					if(LayerParticle != eLayerParticle.Follow)
					{
						// The trace container is moved under the controller's current parent
						// before the controller is attached beneath it.
						node.SetParent(controller.gameObject.GetParent(), true);
					}

					controller.gameObject.SetParentNoChangeLocalTransform(node, true);

					controller.gameObject.transform.position = trans.position + offset;
					controller.gameObject.transform.rotation = trans.rotation * qRoll * qPitch;
					controller.gameObject.transform.localScale = Vector3.one * m_LocalScale;
				}
				else
				{
					Vector3 localScale = (gameObject != null) ? gameObject.transform.localScale : Vector3.one;
					// The scale is the mean of the absolute axis scales times m_LocalScale. For
					// example, a local scale of (2, -2, 2) with m_LocalScale 0.5 gives
					// (2+2+2)/3*0.5 = 1, so a mirrored axis does not shrink the offset.
					float scale = (Mathf.Abs(localScale.x) + Mathf.Abs(localScale.y) + Mathf.Abs(localScale.z)) / 3 * m_LocalScale;

					// The scaled offset is stored on the controller as well as applied here.
					// Rotation in this branch leaves out the node rotation.
					controller.Offset = offset * scale;

					controller.transform.position = nodePosition + offset * scale ;
					controller.transform.rotation = qRoll * qPitch;
					controller.transform.localScale = localScale * m_LocalScale;
				}
			}
            else
			{
				// Unattached particles are placed once at the node position plus the rotated,
				// scaled offset. They are turned by the node rotation.
				Vector3 localScale = (gameObject != null) ? gameObject.transform.localScale : Vector3.one;
				float scale = (Mathf.Abs(localScale.x) + Mathf.Abs(localScale.y) + Mathf.Abs(localScale.z)) / 3 * m_LocalScale;

				controller.gameObject.transform.position = nodePosition + offset * scale;
				controller.gameObject.transform.rotation = nodeRotation * qRoll * qPitch;
				controller.transform.localScale = (localScale) * m_LocalScale;
			}


			return;
		}

		//! particle resvervedParticle を生成する
		public cMbParticleController InstantiateReservedParticleUI(float screen_x, float screen_y, Camera cam, bool bChangeLocalTransform = false)
		{
			// An uninitialized particle is logged but still spawned.
			if(!m_isInitialized)
			{
				Debug.LogInfo("Uninitialized particle!");
			}

			// The screen point is converted at the near clip plane, then z is flattened to 0.
			Vector3 pos = cam.ScreenToWorldPoint(new Vector3(screen_x, screen_y, cam.nearClipPlane));
			pos.z = 0;

			cMbParticleController pc;

			cResourceManager rm = cResourceManager.GetInstance();
			pc = rm.InstantiateParticle(ParticlePrefab,pos,Quaternion.identity,(eLayer)cam.gameObject.layer, "", bChangeLocalTransform);

			return pc;
		}
	}
}

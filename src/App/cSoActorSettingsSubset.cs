/*
 * Serialized subset of actor settings: sound cue sheet names, common setting names, reserved
 * particles, renderers, extra textures and screen-shake tuning, each exposed through a get/set
 * property. At run time, setupRendererListRuntime turns the configured renderer entries into
 * per-actor clones bound to a cMbActorSettings. It then adds every other Renderer found in that
 * actor's hierarchy and renames each transform with the actor name and a running number.
 */
using System.Collections.Generic;
using UnityEngine;

using Samurai.Serializable;
using Samurai.App.ActorSettings;

namespace Samurai.App
{
	//--------------------------------------------------------------------------
	/**
	@brief	アクター設定のサブセット
	*/
	public class cSoActorSettingsSubset : aSo
	{
		/**
		@brief	コンストラクタ
		*/
		public cSoActorSettingsSubset()
		{
		}

		//--------------------------------------------------------------------------
		[UnityEngine.SerializeField]
		private List<cSerializableListString> m_SoundQueSheetNames = new List<cSerializableListString>();
		private string m_VoiceSoundQueSheetName = string.Empty;

		[UnityEngine.SerializeField]
		private List<string> m_CommonActorSettingName = new List<string>();
		[UnityEngine.SerializeField]
		private List<cReservedParticle> m_ParticleList = new List<cReservedParticle>();

		[UnityEngine.SerializeField]
		private List<cRenderer> m_RendererList = new List<cRenderer>();
		[UnityEngine.SerializeField]
		private List<cTexture> m_ExtraTextureList = new List<cTexture>();


		/// <summary>
		/// These defaults apply to assets that never set the values in the inspector; the
		/// properties below let code override them.
		/// </summary>
		[UnityEngine.SerializeField] private float m_ShakePowerX = 0.1f;
		[UnityEngine.SerializeField] private float m_ShakePowerY = 0.2f;
		[UnityEngine.SerializeField] private float m_ShakeSpeedX = 50f;
		[UnityEngine.SerializeField] private float m_ShakeSpeedY = 80f;
		[UnityEngine.SerializeField] private float m_ShakeDeceleration = .925f;
		[UnityEngine.SerializeField] private float m_ShakeTimeCountMax = .3f;


		//--------------------------------------------------------------------------
		public static readonly string[] CommonSettingNameDefine =
		{
			"Actor/Public/CommonSettings/BattleCommon",
			"Actor/Public/CommonSettings/Field001",
			"Actor/Public/CommonSettings/Home001",
		};


		//--------------------------------------------------------------------------
		public List<cSerializableListString> SoundQueSheetNames
		{
			get { return m_SoundQueSheetNames; }
			set { m_SoundQueSheetNames = value; }
		}

		public string VoiceSoundQueSheetName
		{
			get { return m_VoiceSoundQueSheetName; }
			set { m_VoiceSoundQueSheetName = value; }
		}
		public List<cReservedParticle> ParticleList
		{
			get { return m_ParticleList; }
			set { m_ParticleList = value; }
		}

		public List<string> CommonActorSettingName
		{
			get { return m_CommonActorSettingName; }
			set { m_CommonActorSettingName = value; }
		}
		public List<cRenderer> RendererList
		{
			get { return m_RendererList; }
			set { m_RendererList = value; }
		}
		public List<cTexture> ExtraTextureList
		{
			get { return m_ExtraTextureList; }
			set { m_ExtraTextureList = value; }
		}

		//--------------------------------
		public float ShakePowerX{ get { return m_ShakePowerX; } set { m_ShakePowerX = value; } }
		public float ShakePowerY{ get { return m_ShakePowerY; } set { m_ShakePowerY = value; } }
		public float ShakeSpeedX{ get { return m_ShakeSpeedX; } set { m_ShakeSpeedX = value; } }
		public float ShakeSpeedY{ get { return m_ShakeSpeedY; } set { m_ShakeSpeedY = value; } }
		public float ShakeDeceleration{ get { return m_ShakeDeceleration; } set { m_ShakeDeceleration = value; } }
		public float ShakeTimeCountMax { get { return m_ShakeTimeCountMax; } set { m_ShakeTimeCountMax = value; } }


		//--------------------------------------------------------------------------
		public void setupRendererListRuntime(List<cRenderer> renderer, cMbActorSettings parent)
		{
			// 設定済みのレンダラーを複製し、名前に連番のIDを付ける
			int id = 1;
			// id runs across both passes and starts at 1, so with two configured renderers the
			// first one found in the hierarchy gets 003.
			foreach (var rr in m_RendererList) 
			{
				// Works on a clone, so the parent and transform set here land on the copy while
				// the serialized entry stays as it was.
				var cc = (cRenderer)rr.Clone();
				cc.Parent = parent;
				cc.SetTransform(parent.gameObject);
				if (cc.transform != null) 
				{
					if (cc.name == string.Empty) cc.name = cc.transform.name;
					// The format puts the actor name first and a three-digit id second: entry Body
					// on actor Hero with id 1 becomes Body_Hero_001.
					cc.transform.name = cc.name + string.Format("_{1}_{0:D3}", id, parent.name);
				}
				renderer.Add(cc);
				// id also advances when no transform was resolved, so the numbering can skip.
				++id;
			}

			// 未登録のレンダラーを子階層から追加
			cUtility.GameObjectRecursiveProcessFromParent(parent.gameObject, (UnityEngine.GameObject obj) =>
			{
				var r = obj.GetComponent<UnityEngine.Renderer>();
				if (r != null) 
				{
					foreach (var rr in renderer) 
					{
						// Matching by transform stops a renderer that is already listed, whether
						// cloned above or passed in by the caller, from being added twice; return
						// ends only this object's callback.
						if (rr.transform == r.transform) return;
					}
					// Any other Renderer is wrapped directly from its transform, bound to the
					// actor and renamed with the next id.
					cRenderer cc = new cRenderer(r.transform);
					cc.Parent = parent;
					cc.transform.name = cc.name + string.Format("_{1}_{0:D3}", id, parent.name);
					renderer.Add(cc);
					++id;
				}
			});
		}
	}
}

/*
 * Holds per-actor settings on a component: one animator controller per mode (battle, field, home),
 * most other values forwarded to a serialized subset object, and a runtime renderer list built
 * from that subset. LoadRelatedResource starts a coroutine that drops the previously loaded
 * related resource, builds a new one for the current mode, and publishes its common-settings list,
 * which reserved-particle creation then searches. LateUpdate drives a timed, fading positional
 * shake started by Shake(). The material helpers apply shader, color or float changes to every
 * material slot of the runtime renderers, and the Backup variants restore them.
 */
using Samurai.App.ActorSettings;
using Samurai.Serializable;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
namespace Samurai.App {


	/// <summary>
	/// キャラクタの設定を保持(今の所はアクションに関する設定のみ)
	/// アクションによってアニメーションコントローラが異なったりするので、そのために作成しております。
	/// </summary>
	[AddComponentMenu("Samurai/Actor/Settings")]
	public class cMbActorSettings :aMb {
		private Vector3 m_backupPosition;				// 震える前の位置座標
		private bool m_Shake = false;					// 震えてるかどうか
		[NonSerialized] private float m_ShakeTimeCountX = 0;		// 震えるタイミングのインクリメント
		[NonSerialized] private float m_ShakeTimeCountY = 0;		// 震えるタイミングのインクリメント
		[NonSerialized] private float m_ShakeTimeCount = 0;			// 震えるタイマーのインクリメント
		/// <summary>
		/// True from the start of LoadRelatedResourceAsync until afterProcess has finished.
		/// </summary>
		private bool m_IsLoading = false;

		/// <summary>
		/// Most properties below forward to this object, so they throw a NullReferenceException
		/// while it is unset.
		/// </summary>
		[SerializeField] private cSoActorSettingsSubset m_Subset;
		[SerializeField] private RuntimeAnimatorController m_AniCon;            // デフォルトバトルアニメーション
		[SerializeField] private string m_AniConPath;
		[SerializeField] private RuntimeAnimatorController m_AniConField;       // フィールドアニメーション
		[SerializeField] private string m_AniConFieldPath;
		[SerializeField] private RuntimeAnimatorController m_AniConHome;        // ホームアニメーション
		[SerializeField] private string m_AniConHomePath;
		/// <summary>
		/// Set by LoadRelatedResource before loading starts, and passed to each new
		/// cActorRelatedResource.
		/// </summary>
		[NonSerialized] eActorCommonSetting m_CommonSettingMode;
		/// <summary>
		/// The component that runs the loading coroutine; if nothing else is available, it falls
		/// back to this component.
		/// </summary>
		[NonSerialized] aMb m_mb;
		/// <summary>
		/// The loaded resource this component owns; it is unloaded on reload and in OnDestroy.
		/// </summary>
		[NonSerialized] cActorRelatedResource m_relatedResource;
		/// <summary>
		/// Filled by the subset's setupRendererListRuntime; lookups and material changes work on
		/// this list, not on the subset's RendererList.
		/// </summary>
		[NonSerialized] private List<cRenderer> m_RendererListRuntime = new List<cRenderer>();
		[NonSerialized] private List<cSoResource> m_CommonSettingsList = new List<cSoResource>();

		public eActorCommonSetting CommonSettingMode
		{
			get { return m_CommonSettingMode; }
			set { m_CommonSettingMode = value; }
		}

		/// <summary>
		/// Asks each loaded common-settings entry in list order and returns the first non-null
		/// controller. Entries that are not cSoCommonSettings are skipped. A warning is logged only
		/// when the list was non-empty and nothing matched.
		/// </summary>
		public cMbParticleController CommonSettings_InstantiateReservedParticle(string label, GameObject gameObject, cReservedParticle.eLayerParticle LayerParticle = cReservedParticle.eLayerParticle.Follow)
		{
			int CommonSettingsCount = m_CommonSettingsList != null ? m_CommonSettingsList.Count : 0;
			// The list is null after OnDestroy and between unload and reload in
			// LoadRelatedResourceAsync, so it then counts as empty.
			if (CommonSettingsCount > 0)
			{
				for (int i = 0; i < CommonSettingsCount; i++)
				{
					cSoCommonSettings So = m_CommonSettingsList[i].So as cSoCommonSettings;
					if (So != null)
					{
						cMbParticleController returnParticleController = So.InstantiateReservedParticle(label, gameObject, LayerParticle);
						if (returnParticleController != null)
						{
							return returnParticleController;
						}
					}
				}
				Debug.LogWarning("cSoCommonSettings.InstantiateReservedParticle failed label=" + label);
			}
			return (null);
		}

		public RuntimeAnimatorController AniCon
		{
			// Because of Unity's overloaded ==, a destroyed or missing controller comes back as a
			// real null.
			get { if (m_AniCon != null) { return m_AniCon; } return null; }
			set { m_AniCon = value; }
		}

		public string AniConPath
		{
			get { return m_AniConPath; }
			set { m_AniConPath = value; }
		}

		public RuntimeAnimatorController AniConField
		{
			get { if (m_AniConField != null) { return m_AniConField; } return null; }
			set { m_AniConField = value; }
		}

		public string AniConFieldPath
		{
			get { return m_AniConFieldPath; }
			set { m_AniConFieldPath = value; }
		}

		public RuntimeAnimatorController AniConHome
		{
			get { if (m_AniConHome != null) { return m_AniConHome; } return null; }
			set { m_AniConHome = value; }
		}

		public string AniConHomePath
		{
			get { return m_AniConHomePath; }
			set { m_AniConHomePath = value; }
		}

		public cSoActorSettingsSubset Subset
		{
			get { if (m_Subset != null) { return m_Subset; } return null; }
			set { m_Subset = value; }
		}

		/// <summary>
		/// The properties from here on read and write the subset directly, with no copy kept on
		/// this component.
		/// </summary>
		public List<string> CommonActorSettingName
		{
			get { return Subset.CommonActorSettingName; }
			set { Subset.CommonActorSettingName = value; }
		}

		public virtual List<cSerializableListString> SoundQueSheetNames
		{
			get { return Subset.SoundQueSheetNames; }
			set { Subset.SoundQueSheetNames = value; }
		}

		public string VoiceSoundQueSheetName
		{
			get { return Subset.VoiceSoundQueSheetName; }
			set { Subset.VoiceSoundQueSheetName = value; }
		}

		public virtual List<cReservedParticle> ReservedParticleList
		{
			get { return Subset.ParticleList; }
			set { Subset.ParticleList = value; }
		}

		/// <summary>
		/// Assigning a new list rebuilds the runtime list from it. Mutating the returned list in
		/// place does not.
		/// </summary>
		public virtual List<cRenderer> RendererList
		{
			get { return Subset.RendererList; }
			set
			{
				Subset.RendererList = value;
				m_RendererListRuntime.Clear();
				Subset.setupRendererListRuntime(m_RendererListRuntime, this);
			}
		}

		public List<cRenderer> RendererListRuntime
		{
			get { return m_RendererListRuntime; }
		}

		public float ShakePowerX
		{
			get { return Subset.ShakePowerX; }
			set { Subset.ShakePowerX = value; }
		}

		public float ShakePowerY
		{
			get { return Subset.ShakePowerY; }
			set { Subset.ShakePowerY = value; }
		}

		public float ShakeSpeedX
		{
			get { return Subset.ShakeSpeedX; }
			set { Subset.ShakeSpeedX = value; }
		}

		public float ShakeSpeedY
		{
			get { return Subset.ShakeSpeedY; }
			set { Subset.ShakeSpeedY = value; }
		}

		public float ShakeDeceleration
		{
			get { return Subset.ShakeDeceleration; }
			set { Subset.ShakeDeceleration = value; }
		}

		public float ShakeTimeCountMax
		{
			get { return Subset.ShakeTimeCountMax; }
			set { Subset.ShakeTimeCountMax = value; }
		}

		/// <summary>
		/// Stops at the first runtime entry whose label matches exactly and returns null if none
		/// does. It searches the hierarchy again on every call, so it costs a full walk each time.
		/// </summary>
		public Renderer GetRenderer(string label)
		{
			foreach (var item in RendererListRuntime)
			{
				if (item.Label == label)
				{
					// Every object with the entry's name overwrites item.transform, so with
					// duplicate names a later match wins. If nothing matches, any earlier
					// transform stays in place.
					cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject obj)
					{
						if (obj.name == item.name) { item.transform = obj.transform; }
					});
					if (item.transform != null)
					{
						return item.transform.GetComponent<Renderer>();
					}
					else { return null; }
				}
			}
			return null;
		}

		public delegate void dFuncRendererLabelProcess(string label);
		public delegate void dFuncRendererProcess(Renderer renderer, string label);
		/// <summary>
		/// Label is a prefix, so an empty string selects every entry. func can receive null, and
		/// with duplicate labels GetRenderer resolves each one to the first such entry.
		/// </summary>
		public void FuncRendererProcess(string label, dFuncRendererProcess func)
		{
			foreach (var item in RendererListRuntime)
			{
				if (item.Label.StartsWith(label) == false) { continue; }
				func.Invoke(GetRenderer(item.Label), item.Label);
			}
		}

		public void FuncRendererLabelProcess(string label, dFuncRendererLabelProcess func)
		{
			foreach (var item in RendererListRuntime)
			{
				if (item.Label.StartsWith(label) == false) { continue; }
				func.Invoke(item.Label);
			}
		}

		public virtual List<cTexture> ExtraTextureList
		{
			get { return Subset.ExtraTextureList; }
			set { Subset.ExtraTextureList = value; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			// The runtime list starts empty here, so it is not cleared first. Parent is set on the
			// subset's list entries, not the runtime ones.
			Subset.setupRendererListRuntime(m_RendererListRuntime, this);
			foreach (var item in RendererList) { item.Parent = this; }
		}

		public override void OnDestroy()
		{
			// Nulling the list makes later particle requests return null instead of using unloaded
			// settings.
			if(m_relatedResource != null)
			{
				m_relatedResource.UnloadRelatedResourceAsync();
				m_relatedResource = null;
			}
			m_CommonSettingsList = null;
			base.OnDestroy();
		}

		public bool IsLoading
		{
			get { return m_IsLoading; }
		}
		/// <summary>
		/// The flow is unload the old resource, clear the list, await the new load, publish it,
		/// then run afterProcess inside this coroutine.
		/// </summary>
		public IEnumerator LoadRelatedResourceAsync(aMb mb, Func<IEnumerator> afterProcess)
		{
			m_IsLoading = true;
			// A null mb resolves to the stored runner, or to this component, which is then stored.
			if(mb==null) { mb = m_mb; if (m_mb == null) { mb = m_mb = this; } }
			if(m_relatedResource != null)
			{
				m_relatedResource.UnloadRelatedResourceAsync();
				m_relatedResource = null;
			}
			// While loading, particle requests see an empty list rather than the settings that
			// were just unloaded.
			m_CommonSettingsList = null;

			cActorRelatedResource res = new cActorRelatedResource(this, m_CommonSettingMode);
			yield return res.LoadRelatedResourceAsync(false);
			// The list and resource are published only after the load has completed.
			m_CommonSettingsList = res.CommonSettingsList;
			m_relatedResource = res;

			if(afterProcess != null)
			{
				yield return afterProcess();
			}

			m_IsLoading = false;
		}

		/// <summary>
		/// The mode must be set before the coroutine starts, because the coroutine constructs the
		/// resource with it.
		/// </summary>
		public void LoadRelatedResource(eActorCommonSetting mode,aSceneController scene, Func<IEnumerator> afterProcess)
		{
			m_CommonSettingMode = mode;
			// With no scene, the game manager's runner (or this component) starts the loading coroutine.
			if (scene == null) { m_mb = cGameManager.GetInstance().Mb; if (m_mb == null) { m_mb = this; } m_mb.StartCoroutine(LoadRelatedResourceAsync(m_mb, afterProcess)); }
			else { m_mb = scene.Mb; scene.Mb.StartCoroutine(LoadRelatedResourceAsync(m_mb, afterProcess)); }
		}

		/// <summary>
		/// In LateUpdate, each shake frame adds sin(phase) times a falling amplitude to the local
		/// position. When the time runs out, the position saved by Shake() is restored.
		/// </summary>
		private void LateUpdate()
		{
			if (m_Shake)
			{
				Vector3 pos = transform.localPosition;
				// If ShakeTimeCountMax is zero or less, this test fails on the first frame, so the
				// shake ends at once and the division below is never reached.
				if (m_ShakeTimeCount < ShakeTimeCountMax)
				{
					// Worked example: with a max of 0.5 and 0.25 elapsed, decel is 0.5, so a
					// ShakePowerX of 0.2 gives an amplitude of 0.1. At a speed of 30 and 60 fps,
					// the phase grows by 0.5 rad per frame.
					float decel = (m_ShakeTimeCount / ShakeTimeCountMax);
					pos.x += Mathf.Sin(m_ShakeTimeCountX) * Mathf.Lerp(ShakePowerX, 0f, decel);
					pos.y += Mathf.Sin(m_ShakeTimeCountY) * Mathf.Lerp(ShakePowerY, 0f, decel);
					m_ShakeTimeCountX += Time.deltaTime * ShakeSpeedX;
					m_ShakeTimeCountY += Time.deltaTime * ShakeSpeedY;
					transform.localPosition = pos;
				}
				else
				{
					m_Shake = false;
					transform.localPosition = m_backupPosition;

				}
				m_ShakeTimeCount += Time.deltaTime;
			}
		}

		/// <summary>
		/// The restore point is whatever local position the transform has at this call.
		/// </summary>
		public void Shake()
		{
			m_Shake = true;
			m_backupPosition = transform.localPosition;
			m_ShakeTimeCountX = 0;		// 震えるスピードのカウントを初期化
			m_ShakeTimeCountY = 0;		// 震えるスピードのカウントを初期化
			m_ShakeTimeCount = 0;		// 震えている時間の計測を初期化
		}

		/// <summary>
		/// Applies the shader to every material slot of every runtime renderer;
		/// changeMaterialsBackupAll puts back the backed-up shaders.
		/// </summary>
		public void changeMaterialsAll(String shader)
		{
			foreach (var item in m_RendererListRuntime)
			{
				for (int i = 0; i < item.GetMaterialCount(); i++)
				{
					item.ChangeMaterialExtraShader(i, shader);
				}
			}
		}

		public void changeMaterialsBackupAll()
		{
			foreach (var item in m_RendererListRuntime)
			{
				for (int i = 0; i < item.GetMaterialCount(); i++)
				{
					item.ChangeMaterialBackupedShader(i);
				}
			}
		}

		public void changeColorMaterialsAll(string name, Color color)
		{
			foreach (var item in m_RendererListRuntime)
			{
				for (int i = 0; i < item.GetMaterialCount(); i++)
				{
					Material m = item.GetMaterial(i);
					if (m != null)
					{
						m.SetColor(name, color);
					}
				}
			}
		}

		/// <summary>
		/// Each slot takes the shared material's value when it has the property, otherwise
		/// color_default. Slots where either material is null are left unchanged.
		/// </summary>
		public void changeColorMaterialsBackupAll(string name, Color color_default)
		{
			foreach (var item in m_RendererListRuntime)
			{
				for (int i = 0; i < item.GetMaterialCount(); i++)
				{
					Material m = item.GetMaterial(i);
					Material b = item.GetSharedMaterial(i);
					if (m != null && b != null)
					{
						if (b.HasProperty(name))
						{
							m.SetColor(name, b.GetColor(name));
						}
						else
						{
							m.SetColor(name, color_default);
						}
					}
				}
			}
		}

		public void changeFloatMaterialsAll(string name, float value)
		{
			foreach (var item in m_RendererListRuntime)
			{
				for (int i = 0; i < item.GetMaterialCount(); i++)
				{
					Material m = item.GetMaterial(i);
					if (m != null)
					{
						m.SetFloat(name, value);
					}
				}
			}
		}

		/// <summary>
		/// Same rule as changeColorMaterialsBackupAll, but for float properties.
		/// </summary>
		public void changeFloatMaterialsBackupAll(string name, float value_default)
		{
			foreach (var item in m_RendererListRuntime)
			{
				for (int i = 0; i < item.GetMaterialCount(); i++)
				{
					Material m = item.GetMaterial(i);
					Material b = item.GetSharedMaterial(i);
					if (m != null && b != null)
					{
						if (b.HasProperty(name))
						{
							m.SetFloat(name, b.GetFloat(name));
						}
						else
						{
							m.SetFloat(name, value_default);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reused across calls so that each scan does not allocate a new list.
		/// </summary>
		private List<cRenderer> updateRendererList_rendererListTemp = new List<cRenderer>();
		/// <summary>
		/// Syncs the subset's RendererList with the objects in the hierarchy that have a Renderer,
		/// matching by name only. Returns true if anything was added or removed. The runtime list
		/// is not touched.
		/// </summary>
		public bool updateRendererList()
		{
			bool bdirty = false;

			// actorに含まれるRendererのリスト作成
			List<cRenderer> rendererList = updateRendererList_rendererListTemp;
			rendererList.Clear();
			cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject o)
			{
				Renderer rend = o.GetComponent<Renderer>();
				if (rend != null)
				{
					rendererList.Add(new cRenderer(o.transform));
				}
			});
			List<cRenderer> addRendererList = GetListIgnoreItems(rendererList, RendererList);
			List<cRenderer> removeRendererList = GetListIgnoreItems(RendererList, rendererList);

			foreach (var item in addRendererList)
			{
				RendererList.Add(item);
				bdirty = true;
			}
			foreach (var item in removeRendererList)
			{
				RendererList.Remove(item);
				bdirty = true;
			}

			return bdirty;
		}

		/// <summary>
		/// Returns the items of list0 whose name appears in no item of list1, in order. Example:
		/// names {A,B,C} against {B} give {A,C}.
		/// </summary>
		private List<cRenderer> GetListIgnoreItems(List<cRenderer> list0, List<cRenderer> list1)
		{
			List<cRenderer> returnRendererList = new List<cRenderer>();
			foreach (var item0 in list0)
			{
				bool bfind = list1.FindIndex(item1 => item0.name == item1.name) >= 0;
				if (bfind == false)
				{
					returnRendererList.Add(item0);
				}
			}
			return returnRendererList;
		}

		/// <summary>
		/// Pads the name list to at least three entries from CommonSettingNameDefine. Example: with
		/// one name present, Define[1] and Define[2] are appended. Existing and extra entries are
		/// kept.
		/// </summary>
		public bool updateCommonActorSetting()
		{
			bool bdirty = false;

			if (CommonActorSettingName == null) { CommonActorSettingName = new List<string>(); }
			for (int i = 0; i < 3; i++)
			{
				if (CommonActorSettingName.Count <= i)
				{
					CommonActorSettingName.Add(cSoActorSettingsSubset.CommonSettingNameDefine[i]);
					bdirty = true;
				}
			}

			return bdirty;
		}

		/// <summary>
		/// Any value that is not Field or Home falls through to the battle controller; setAniCon
		/// does the same.
		/// </summary>
		public RuntimeAnimatorController getAniCon(eActorCommonSetting setting)
		{
			switch (setting)
			{
			default:
			case eActorCommonSetting.Battle: { return this.AniCon; }
			case eActorCommonSetting.Field: { return this.AniConField; }
			case eActorCommonSetting.Home: { return this.AniConHome; }
			}
		}

		public void setAniCon(eActorCommonSetting setting,RuntimeAnimatorController anicon)
		{
			switch (setting)
			{
			default:
			case eActorCommonSetting.Battle: { this.AniCon = anicon; break; }
			case eActorCommonSetting.Field: { this.AniConField = anicon; break; }
			case eActorCommonSetting.Home: { this.AniConHome = anicon; break; }
			}
		}

	}
}

/*
 * Controls how an actor looks by rewriting its materials each frame. It records each material's
 * shader name, starting _Color and _ClipAlpha. It then blends the colour toward a target, eases
 * alpha toward a target, and swaps shaders between the recorded default, a derived transparent
 * variant and a derived nega-posi variant. Callers only set goals through startChangeColor,
 * startChangeAlpha and setNegaPosi. Update turns those goals into dirty flags and applies the
 * flags to every recorded material. It then clears the flags and caches the alpha and nega-posi
 * state, so each threshold crossing is handled once.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.ActorSettings;

namespace Samurai.App
{
	/**
	 *	アクターの見かけを操作するコンポーネント
	 */
	[AddComponentMenu("Samurai/Actor/ControlActorAppearance")]
	public class cMbControlActorAppearance : aMb
	{
		// クラス宣言 -------------------------------------------------------------------
		/// 外見変化のタイプ
		private enum eShaderType {
			Opaque,
			Punch,
			Transparent,
			AddTransparent,
			NoZWriteTransparent
		};

		/// アルファマスクの有効状態
		private enum eShaderMaskType {
			None,
			Masked
		};

		/// ライティングの有効状態
		private enum eShaderLightingType {
			None,
			Rim
		};

		/// シェーダーの状態
		private enum eShaderMode {
			Default,
			Transparent,
			NegaPosi
		};

		/// マテリアル情報クラス
		class cMaterialInfo {
			/// <summary>
			/// Wraps one material slot of a renderer. The shader category, mask flag and rim flag
			/// are parsed from the shader name only here, so later swaps through changeMaterial
			/// never change them, and transparent and nega_posi always derive from the name
			/// recorded at creation.
			/// </summary>
			public cMaterialInfo(cRenderer renderer,int idx,string shader_name,Color c,float clip_alpha){
				m_Renderer = renderer;
				m_MaterialIndex = idx;
				m_PrevColor = c;
				m_ShaderName = shader_name;
				m_ClipAlpha = clip_alpha;

				// Prefixes are tested in order, and any name that matches none falls back to
				// Punch. For example, "Samurai/Chara/PunchRimMask" gives Punch, Masked (it ends
				// with Mask) and Rim (it contains Rim).
				m_ShaderType = shader_name.StartsWith("Samurai/Chara/Opaque") ? eShaderType.Opaque :
					shader_name.StartsWith("Samurai/Chara/Punch") ? eShaderType.Punch :
					shader_name.StartsWith("Samurai/Chara/Transparent") ? eShaderType.Transparent :
					shader_name.StartsWith("Samurai/Chara/AddTransparent") ? eShaderType.AddTransparent :
					shader_name.StartsWith("Samurai/Chara/NoZWrite") ? eShaderType.NoZWriteTransparent : eShaderType.Punch;
			
				// A name ending in MaskNegaPosi also counts as masked, so a recorded nega-posi
				// shader keeps its mask flag.
				m_ShaderMaskType = (shader_name.EndsWith("Mask")||shader_name.EndsWith("MaskNegaPosi")) ? eShaderMaskType.Masked : eShaderMaskType.None;
				m_ShaderLightingType = shader_name.Contains("Rim") ? eShaderLightingType.Rim : eShaderLightingType.None;
			}

			/// <summary>
			/// Fetched from the renderer on each access rather than held here, so it gives whatever
			/// the slot holds after a shader swap.
			/// </summary>
			public Material material {
				get{return m_Renderer.GetMaterial(m_MaterialIndex);}
			}

			public string label {
				get{return m_Renderer.Label;}
			}

			public int index {
				get{return m_MaterialIndex;}
			}

			public Color color {
				get{return m_PrevColor;}
			}

			public string shader_name {
				get{return m_ShaderName;}
			}

			public float clip_alpha {
				get{return m_ClipAlpha;}
			}

			/// <summary>
			/// Swaps this slot's shader by name through the renderer. Update ignores the returned
			/// material and reads material again instead.
			/// </summary>
			public Material changeMaterial(string name)
			{
				return m_Renderer.ChangeMaterialExtraShader(m_MaterialIndex,name);
			}

			/// <summary>
			/// Transparent, AddTransparent and NoZWrite shaders are returned unchanged. Otherwise
			/// the mask and rim flags pick one of four names, e.g. PunchRimMask maps to
			/// TransparentRimMask and a plain Opaque name maps to Transparent.
			/// </summary>
			public string transparent 
			{
				get {
					if(m_ShaderType == eShaderType.AddTransparent || m_ShaderType == eShaderType.Transparent || m_ShaderType == eShaderType.NoZWriteTransparent){
						return m_ShaderName;
					}
					if(m_ShaderMaskType == eShaderMaskType.Masked){
						return (m_ShaderLightingType == eShaderLightingType.Rim) ? "Samurai/Chara/TransparentRimMask" : "Samurai/Chara/TransparentMask";
					}
					return (m_ShaderLightingType == eShaderLightingType.Rim) ? "Samurai/Chara/TransparentRim" : "Samurai/Chara/Transparent";
				}	
			}

			/// <summary>
			/// Every result is a Rim nega-posi shader that keeps the category, and also the mask
			/// flag except for Opaque and NoZWrite; e.g. TransparentMask maps to
			/// TransparentRimMaskNegaPosi. The trailing return is reached only for a value outside
			/// the enum.
			/// </summary>
			public string nega_posi 
			{
				get {
					switch(m_ShaderType)
					{
						case eShaderType.Opaque:
							return "Samurai/Chara/OpaqueRimNegaPosi";
						case eShaderType.Punch:
							return (m_ShaderMaskType == eShaderMaskType.Masked) ? "Samurai/Chara/PunchRimMaskNegaPosi" : "Samurai/Chara/PunchRimNegaPosi";
						case eShaderType.Transparent:
							return (m_ShaderMaskType == eShaderMaskType.Masked) ? "Samurai/Chara/TransparentRimMaskNegaPosi" : "Samurai/Chara/TransparentRimNegaPosi";
						case eShaderType.AddTransparent:
							return (m_ShaderMaskType == eShaderMaskType.Masked) ? "Samurai/Chara/AddTransparentRimMaskNegaPosi" : "Samurai/Chara/AddTransparentRimNegaPosi";
						case eShaderType.NoZWriteTransparent:
							return "Samurai/Chara/NoZWriteTransparentRimNegaPosi";
					}
					return "Samurai/Chara/PunchRimNegaPosi";
				}	
			}

			// Unityから渡してもらった情報
			private cRenderer m_Renderer = null;			//	対象のMaterialのあるレンダラ
			private int m_MaterialIndex = -1;				//	レンダラから見たマテリアルのインデックス(getterの引数として使う)
			private string m_ShaderName;					//	設定されてるシェーダ名
			/// <summary>
			/// Read from _Color at capture, or white if the property is missing. Every colour blend
			/// in Update starts from this value.
			/// </summary>
			private Color m_PrevColor = Color.white;		//	元々のカラー
			private eShaderType m_ShaderType;				//	設定されているシェーダのタイプ
			private eShaderMaskType m_ShaderMaskType;		//	マスクの有無
			private eShaderLightingType m_ShaderLightingType;	//	ライティングの有無
			/// <summary>
			/// Read from _ClipAlpha at capture. It is written back whenever Update refreshes clip
			/// alpha in any mode other than Transparent.
			/// </summary>
			private float m_ClipAlpha;		//	アルファブレンドのクリップ値
		};
		// ----------------------------------------------------------------------------

		// 定数 -----------------------------------------------------------------------
		// 半透明に対するボーダーの値（不透明になる最小値）
		private const float BORDER_TRANSPARENT = 1.0f;

		// シェーダーのパラメータ名
		private const string NAME_TRANSPARENT_COLOR_PARAM = "_Color";
		private const string NAME_TRANSPARENT_CLIP_ALPHA_PARAM = "_ClipAlpha";
		/// <summary>
		/// Fallback clip value recorded for materials whose shader has no _ClipAlpha property.
		/// </summary>
		private const float VALUE_TRANSPARENT_CLIP_ALPHA_PARAM = 0.01f;

		private const string NAME_RIMLIGHT_COLOR_PARAM = "_RimColor";
		private const string NAME_RIMLIGHT_POWER_PARAM = "_RimPower";

		private const string NAME_OUTLINE_COLOR_PARAM = "_OutlineColor";
		private const string NAME_OUTLINE_POWER_PARAM = "_Outline";


		// アルファ値を目的地に移動する速度
		private const float SPEED_ALPHA_CHANGE = 0.2f;
		// ----------------------------------------------------------------------------

		// 変数 -----------------------------------------------------------------------
		private List<cMaterialInfo> m_MaterialList = null;
		/// <summary>
		/// Both are taken from this GameObject in Init. Without m_Settings there is no material
		/// list, and m_Controller receives Hide and Show when alpha crosses zero.
		/// </summary>
		private cMbActorSettings m_Settings = null;
		private aMbActorControllerCommonBattle m_Controller = null;

		// アルファ値
		[SerializeField]
		private float m_alpha_target = 1.0f;
		/// <summary>
		/// m_alpha is the value written to materials, and m_pre_alpha is its value from the
		/// previous Update. Comparing the two is how crossings of 1 (shader switch) and 0
		/// (Hide/Show) are detected.
		/// </summary>
		private float m_alpha = 1.0f;
		private float m_pre_alpha = 1.0f;					//	更新前の値をキャッシュしておく

		/// <summary>
		/// Step size for alpha, replaced on every startChangeAlpha call.
		/// </summary>
		private float m_speed_alpha_change = SPEED_ALPHA_CHANGE;

		// 初期化チェックフラグ
		private bool m_isInit = false;

		// 外部パラメータ更新強制フラグ
		[SerializeField]
		private bool m_isUpdateColorForceEnable = false;
		/// <summary>
		/// When these two are set, Update pushes m_RimColor/m_RimPower and
		/// m_OutlineColor/m_OutlinePower to every material each frame.
		/// </summary>
		[SerializeField]
		private bool m_isUpdateRimLightForceEnable = false;
		[SerializeField]
		private bool m_isUpdateOutlineForceEnable = false;


		// シェーダーのカラー
		[SerializeField]
		private Color	m_Color = Color.white;

		// リムライト、アウトラインのパラメータ
		// ▼ 現在使用中
		[SerializeField]
		private Color m_RimColor = Color.white;
		[SerializeField]
		private float m_RimPower = 1.5f;

		[SerializeField]
		private Color m_OutlineColor = new Color(0.3333f, 0.3333f, 0.3333f, 0.7843f);
		[SerializeField]
		private float m_OutlinePower = 0.0037f;
		// ▲ 以上 現在使用中


		bool m_isUpdateColor = false;
		/// <summary>
		/// Together with m_isUpdateColor, these are one-frame dirty flags. They are set while
		/// Update evaluates the goals, consumed by the material loop, and cleared before Update
		/// returns.
		/// </summary>
		bool m_isUpdateShader = false;
		bool m_isUpdateClipAlpha = false;

		/// <summary>
		/// Mode chosen at the last shader switch. It also decides what is written to _ClipAlpha.
		/// </summary>
		eShaderMode m_ShaderMode = eShaderMode.Default;

		/// <summary>
		/// Colour-blend timing: m_Time is the requested duration and m_TimeCount the elapsed time.
		/// m_ColorValue is the current 0–1 blend weight, and m_TimeCurveMax is the time of the
		/// curve's last key.
		/// </summary>
		float m_Time = 0;
		AnimationCurve m_Curve=null;
		float m_ColorValue = 0;
		bool m_ChangeColorEnable = false;
		float m_TimeCount=0;
		float m_TimeCurveMax=0;

		[SerializeField]
		private bool m_isNegaPosi = false;
		/// <summary>
		/// Value of m_isNegaPosi at the end of the last Update, so that a toggle triggers a single
		/// shader switch.
		/// </summary>
		bool m_isPreNegaPosi = false;
		// ----------------------------------------------------------------------------

		// プロパティ -----------------------------------------------------------------
		public float Alpha{
			get{return m_alpha;}
		}
		public float AlphaTarget{
			get{return m_alpha_target;}
		}
		public bool isMovingAlpha{
			// An exact comparison works because Update sets m_alpha to exactly the target once a
			// step would pass it.
			get{return Alpha != AlphaTarget;}
		}
		private AnimationCurve curve{
			get{return m_Curve;}
			set{
				m_Curve = value;
				// Caching the last key's time lets Update stretch the whole curve over m_Time. A
				// null or empty curve gives 0.
				m_TimeCurveMax = (m_Curve != null && m_Curve.length > 0) ? m_Curve.keys [m_Curve.length - 1].time : 0.0f;
			}
		}
		// ----------------------------------------------------------------------------

		// メソッド -------------------------------------------------------------------
		/**
		 *	カラー変更処理開始
		 */
		public void startChangeColor(Color color,float time,AnimationCurve curve)
		{
			// Restarts the blend from a count of zero on each call. It still blends from each
			// material's captured colour, not from the colour currently shown.
			m_Color = color;
			m_Time = time;
			this.curve = curve;
			m_ChangeColorEnable = true;
			m_TimeCount = 0.0f;
		}

		/**
		 *	アルファ値変更処理開始
		 */
		public void startChangeAlpha(float alpha_target,float speed=0)
		{
			m_alpha_target = alpha_target;
			// A speed of 0 selects the default of 0.2. Only the target and speed are stored here;
			// Update does the stepping.
			m_speed_alpha_change = speed!=0 ? speed : SPEED_ALPHA_CHANGE;
		}

		/**
		 *	ネガポジ反転処理のON/OFF設定
		 */
		public void setNegaPosi(bool enable)
		{
			// Only records the request. Update compares it with the previous frame's value and
			// swaps the shaders once.
			m_isNegaPosi = enable;
		}

		/// <summary>
		/// Finds the first recorded slot whose index and renderer label both match, reads the
		/// texture stored under TextureName on that same material, and puts it into _MainTex.
		/// Nothing happens if there is no list or no match.
		/// </summary>
		public void changeTexture(string RendererName,int MaterialIndex,string TextureName){
			if (m_MaterialList != null) {
				foreach (var mat in m_MaterialList) {
					if (mat.index != MaterialIndex || mat.label != RendererName)
						continue;
					
					var newtex = mat.material.GetTexture (TextureName);
					mat.material.SetTexture ("_MainTex", newtex);
					break;
				}
			}
		}

		/**
		 *	再初期化リクエスト(メッシュが切り変わるなどの場合、init済みでも再初期化が必要になる)
		 */
		public void requestReInit()
		{
			// The next Init call builds a new list, which drops any entries added through
			// AddWeaponMaterialInfo.
			m_isInit = false;
		}
		// ----------------------------------------------------------------------------

		// MonoBehavior準拠メソッド ---------------------------------------------------
		// --- 初期化 -------------------------------
		/**
		 *	初期化(このコンポーネントが初めて使われた際に呼ばれる)
		 */
		public void Init()
		{
			if (m_isInit)
				return;

			// 管理情報取得
			m_Settings = base.gameObject.GetComponent<cMbActorSettings>();
			// ActorControllerのhideメソッドを呼ぶために保持しておく
			m_Controller = gameObject.GetComponent<aMbActorControllerCommonBattle>();

			// Without actor settings the list stays null. Update, changeTexture, both
			// shader-parameter setters and AddWeaponMaterialInfo then all skip their material
			// work.
			if (m_Settings != null) {
				m_MaterialList = new List<cMaterialInfo> ();

				if (m_Settings.RendererListRuntime != null) {
					foreach (var r in m_Settings.RendererListRuntime) {
						addMaterialInfo (r);
					}
				}
			} else {
				m_MaterialList = null;
			}

			m_isInit = true;
		}

		/// <summary>
		/// Builds the list from child renderers, including inactive ones, for objects that have no
		/// actor settings. It must run before the first Update, because Update calls Init, which
		/// sets m_isInit and would make this method return at once.
		/// </summary>
		public void InitNoActorSettings() 
		{
			if (m_isInit)
				return;

			m_isInit = true;

			if(m_MaterialList == null){
				m_MaterialList = new List<cMaterialInfo>();
			}

			m_MaterialList.Clear();

			// mesh used by Skinned Mesh Rnderer
			SkinnedMeshRenderer[] rendererList = gameObject.GetComponentsInChildren<SkinnedMeshRenderer> (true);
			foreach (SkinnedMeshRenderer r in rendererList)
			{
				cRenderer renderer = new cRenderer(r.gameObject.transform);
				addMaterialInfo (renderer);
			}

			// mesh used by Renderer
			Renderer[] allRendererList = gameObject.GetComponentsInChildren<Renderer> (true);
			foreach (Renderer r in allRendererList)
			{
				cRenderer renderer = new cRenderer(r.gameObject.transform);
				addMaterialInfo(renderer);
			}
		}

		/// <summary>
		/// Adds one entry per material slot. Each entry records the shader name, the starting
		/// _Color (white if absent) and _ClipAlpha (0.01 if absent), so Update can restore or blend
		/// from them.
		/// </summary>
		private void addMaterialInfo(cRenderer renderer)
		{
			for (int i = 0; i < renderer.GetMaterialCount(); ++i)
			{
				Material mat = renderer.GetMaterial(i);
				string shadername = mat.shader.name;
				Color color = mat.HasProperty(NAME_TRANSPARENT_COLOR_PARAM) ? mat.GetColor(NAME_TRANSPARENT_COLOR_PARAM) : Color.white;
				float clip_alpha = mat.HasProperty(NAME_TRANSPARENT_CLIP_ALPHA_PARAM) ? mat.GetFloat(NAME_TRANSPARENT_CLIP_ALPHA_PARAM) : VALUE_TRANSPARENT_CLIP_ALPHA_PARAM;
				m_MaterialList.Add (new cMaterialInfo(renderer,i,shadername, color, clip_alpha));
			}
		}

		/// <summary>
		/// Appends a renderer's slots to an existing list. It does nothing while there is no list
		/// or when the renderer is null.
		/// </summary>
		public void AddWeaponMaterialInfo(cRenderer renderer)
		{
			if (m_MaterialList == null || renderer == null)
				return;

			addMaterialInfo (renderer);
		}

		// --- 毎フレーム呼ばれるUpdateメソッド -------------
		/**
		 *	毎フレーム呼び出されるメソッド。見た目用の状態から実際の値に変換する処理を入れる
		 */
		public void Update()
		{
			// Init returns at once after a completed run, so the list is built only once until
			// requestReInit.
			Init ();	// 初回呼ばれるとき初期化

			if(m_ChangeColorEnable){
				m_TimeCount += Time.deltaTime;
				if(m_Time>0 && m_Curve!=null){
					// Elapsed time is scaled onto the curve's time range and the result is clamped
					// to 0–1. For example, with m_Time 0.5 and a last key at 2.0, after 0.25 has
					// elapsed the curve is read at 1.0.
					float t=m_Curve.Evaluate(m_TimeCount*m_TimeCurveMax/m_Time);
					m_ColorValue=Mathf.Max(0,Mathf.Min(t, 1.0f));
				}else{
					// Without a positive duration or a curve, the weight is 1 at once. A zero or
					// negative duration also ends the blend on this same frame.
					m_ColorValue=1.0f;
				}
				if(m_TimeCount >= m_Time){
					m_ChangeColorEnable=false;
				};
				// Colour is written on every frame the blend runs, including the last one, so the
				// final curve value stays after the blend ends.
				m_isUpdateColor=true;
			}

			if (m_isUpdateColorForceEnable) {
				m_isUpdateColor = true;
				// Forcing pins the weight at 1, overriding any value driven by the curve.
				m_ColorValue = 1.0f;
			}

			// アルファ値変化処理
			if( m_alpha > m_alpha_target ){
				// Steps by the speed times Time.deltaFrame and clamps, so the target is never
				// overshot. E.g. going from 1.0 to 0.3 at 0.2 per step with a deltaFrame of 1
				// gives 0.8, 0.6, 0.4, then 0.3.
				m_alpha -= m_speed_alpha_change*Time.deltaFrame;
				if(m_alpha < m_alpha_target){
					m_alpha = m_alpha_target;
				}
			}else if( m_alpha < m_alpha_target ){
				m_alpha += m_speed_alpha_change*Time.deltaFrame;
				if(m_alpha > m_alpha_target){
					m_alpha = m_alpha_target;
				}
			}

			if (m_alpha != m_pre_alpha) {
				m_isUpdateColor = true;

				// Shaders change only when alpha crosses 1. Reaching 1 from below restores the
				// recorded shaders and clip alpha, and dropping below 1 switches to the
				// transparent variants with clip alpha 0.
				if((m_alpha >= 1.0f) && (m_pre_alpha < 1.0f)){
					m_ShaderMode = eShaderMode.Default;
					m_isUpdateShader = true;
					m_isUpdateClipAlpha = true;
				}

				if((m_alpha < 1.0f)&&(m_pre_alpha >= 1.0f)){
					m_ShaderMode = eShaderMode.Transparent;
					m_isUpdateShader = true;
					m_isUpdateClipAlpha=true;
				}
			}

			// ネガポジ反転処理状態が変更されていたら、Shaderを変更する
			if(m_isNegaPosi != m_isPreNegaPosi){
				// This runs after the alpha checks, so a toggle on the same frame overrides their
				// mode choice. Alpha also jumps straight to its target, which ends any fade.
				m_ShaderMode = m_isNegaPosi?eShaderMode.NegaPosi:eShaderMode.Default;
				m_isUpdateShader = true;
				m_alpha = m_alpha_target;
			}

			// マテリアルを更新
			if (m_MaterialList != null) {

				// The shader is swapped before colour and clip alpha are written, so those values
				// land on whatever material the slot holds after the swap.
				foreach (var mat in m_MaterialList) {

					if(m_isUpdateShader){
						switch( m_ShaderMode )
						{
							case eShaderMode.Transparent:
								mat.changeMaterial(mat.transparent);
								break;

							case eShaderMode.NegaPosi:
								mat.changeMaterial(mat.nega_posi);
								break;

							default:
								mat.changeMaterial(mat.shader_name);
								break;
						}
					}

					if(m_isUpdateColor){
						// Blends from the captured colour toward m_Color by m_ColorValue, then
						// replaces alpha. E.g. white toward red at 0.5 gives (1, 0.5, 0.5) with a
						// = m_alpha.
						Color color = Color.Lerp(mat.color,m_Color,(float)m_ColorValue);
						color.a = m_alpha;
						mat.material.SetColor (NAME_TRANSPARENT_COLOR_PARAM, color);
					}

					if(m_isUpdateClipAlpha){
						switch( m_ShaderMode )
						{
							case eShaderMode.Transparent:
								// Transparent mode writes 0, and every other mode writes back the
								// value captured for that material.
								mat.material.SetFloat(NAME_TRANSPARENT_CLIP_ALPHA_PARAM,0.0f);
								break;
							default:
								mat.material.SetFloat(NAME_TRANSPARENT_CLIP_ALPHA_PARAM,mat.clip_alpha);
								break;
						}
					}
				}
			}

			// hideAPIの呼び出し
			if(m_alpha != m_pre_alpha){
				// Hide and Show fire only on the frame alpha crosses zero. They use the value
				// after any nega-posi snap.
				if ((m_Controller != null))
				{
					// 不透明度が0以下になったら、Hideを呼ぶ
					if ((m_alpha <= 0) && (m_pre_alpha > 0))
					{
						m_Controller.Hide();
					
					}

					// 不透明度が0より大きくなったら、Showを呼ぶ
					if ((m_alpha > 0) && (m_pre_alpha <= 0))
					{
						m_Controller.Show();
					}
				}
			}

			// リムライトとアウトラインの強制更新
			// ▼
			if (m_isUpdateRimLightForceEnable) {
				// These are pushed after the material loop, so they also reach materials whose
				// shader was swapped this frame.
				setShaderParamRimLight (m_RimColor, m_RimPower);
			}

			if (m_isUpdateOutlineForceEnable) {
				setShaderParamOutline (m_OutlineColor, m_OutlinePower);
			}
			// ▲

			m_isUpdateColor = false;
			// Flags are cleared and last-frame state is cached only here, so each crossing or
			// toggle is handled in exactly one Update.
			m_isUpdateShader = false;
			m_isUpdateClipAlpha = false;
			m_pre_alpha = m_alpha;
			m_isPreNegaPosi = m_isNegaPosi;
		}
		// -------------------------------------------

		// シェーダー更新処理 -------------------------
		/**
		 *	リムライトのパラメータ更新処理
		 */
		public void setShaderParamRimLight(Color color, float power)
		{
			// Calling Init here lets these setters work even before the first Update.
			Init ();	// 初回状態はキャッシュされないので初期化

			// マテリアルを更新
			if (m_MaterialList != null) {

				foreach (var mat in m_MaterialList) {

					// Only materials whose current shader exposes the property are changed.
					if (mat.material.HasProperty (NAME_RIMLIGHT_COLOR_PARAM)) {
						mat.material.SetColor (NAME_RIMLIGHT_COLOR_PARAM, color);
					}

					if (mat.material.HasProperty (NAME_RIMLIGHT_POWER_PARAM)) {
						mat.material.SetFloat (NAME_RIMLIGHT_POWER_PARAM, power);
					}
				}
			}
		}

		/**
		 *	アウトラインのパラメータ更新処理
		 */
		public void setShaderParamOutline(Color color, float power)
		{
			Init ();	// 初回状態はキャッシュされないので初期化

			// マテリアルを更新
			if (m_MaterialList != null) {

				foreach (var mat in m_MaterialList) {

					// Same property check as the rim setter, so materials without outline
					// parameters are left untouched.
					if (mat.material.HasProperty (NAME_OUTLINE_COLOR_PARAM)) {
						mat.material.SetColor (NAME_OUTLINE_COLOR_PARAM, color);
					}

					if (mat.material.HasProperty (NAME_OUTLINE_POWER_PARAM)) {
						mat.material.SetFloat (NAME_OUTLINE_POWER_PARAM, power);
					}
				}
			}
		}
		// -------------------------------------------
		// ----------------------------------------------------------------------------
	}

}

/*
 * Drives one battle actor from demo events and its own per-frame updates. Update runs these steps
 * in order: the base update, demo-driven movement, continuous damage motions, and a delay timer
 * that calls Dead() once it expires on a dead actor. Awake fills m_Nodes by bone and dummy name.
 * The persistent-effect, weapon, select-mark and aura code reads nodes from that map, and
 * createSelectMarkNode adds one. Persistent effects are tracked by name in m_accompanyEffectDict
 * so they can be hidden, shown or destroyed later; one-shot effects are not tracked. Movement
 * depends on call order: set the target distance, time and curve, then call OnDemoMoveOn. Update
 * then moves the parent transform along m_ActionStartPosition → m_AttackDistance, and
 * OnDemoMoveOff snaps it to the end point.
 */
using Samurai.App.ActorSettings;
using Samurai.App;
using Samurai.Sound;
using Samurai.ThreeD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// ﾊﾞﾄﾙｱｸﾀｰの制御クラス共通処理  ﾊﾞﾄﾙ用
	/// </summary>
	public abstract class aMbActorControllerCommonBattle : aMbActorController
	{
		/// <summary>
		/// ﾀｰｹﾞｯﾄﾏｰｸの名前
		/// </summary>
		protected const string LABEL_TARGET_OBJECT = "ActorTarget";
		/// <summary>
		/// 行動中のマークの名前
		/// </summary>
		protected const string LABEL_ACTIVEMARK_OBJECT = "ActorActiveMark";
		/// <summary>
		/// 左手ﾀﾞﾐｰ
		/// </summary>
		protected const string LABEL_HAND_L_OBJECT = "L_Hand_Dummy";
		/// <summary>
		/// 右手ﾀﾞﾐｰ
		/// </summary>
		protected const string LABEL_HAND_R_OBJECT = "R_Hand_Dummy";

		/// <summary>
		/// ﾀﾞﾒｰｼﾞ
		/// </summary>
		protected const string LABEL_MOTION_DAMAGE = "Damage";
		/// <summary>
		/// ﾀﾞﾒｰｼﾞ2
		/// </summary>
		protected const string LABEL_MOTION_DAMAGE2 = "Damage2";
		/// <summary>
		/// 待機
		/// </summary>
		protected const string LABEL_MOTION_IDLE = "IdleAdditive";

		/// <summary>
		/// ｵｰﾗﾁｪｲﾝｴﾌｪｸﾄ
		/// </summary>
		protected const string LABEL_AURA_OBJECT = "AuraEffect";
		/// <summary>
		/// 闘気開放ｴﾌｪｸﾄ
		/// </summary>
		protected const string LABEL_BURST_OBJECT = "BurstEffect";
		/// <summary>
		/// ｽﾀﾝｴﾌｪｸﾄ
		/// </summary>
		protected const string LABEL_STUN_OBJECT = "StunEffect";
		/// <summary>
		/// ｽｳｫｰﾝｴﾌｪｸﾄ
		/// </summary>
		protected const string LABEL_SWOON_OBJECT = "SwoonEffect";

		/// <summary>選択中マークの親オブジェクト</summary>
		protected const string LABEL_SELECT_MARK_OBJECT = "SelectMarkRoot";

		/// <summary>
		/// フラッシュの待ち時間
		/// </summary>
		protected const float VALUE_FLASH_WAIT = 0.1f;

		/// <summary>
		/// 死亡時のｱﾆﾒｰｼｮﾝ切替待ち時間
		/// </summary>
		public const float VALUE_DEAD_WAIT = 0.5f;

		/// <summary>
		/// ﾎﾞｰﾝ制御
		/// </summary>
		protected cAutoBoneManager m_AutoBoneManager;

		/// <summary>
		/// 移動開始位置指定
		/// </summary>
		protected Vector3 m_StartPosition = new Vector3(0f, 0f, -4f);
		/// <summary>
		/// 移動到着位置指定
		/// </summary>
		protected Vector3 m_AttackPosition = new Vector3(0f, 0f, 2f);
		/// <summary>
		/// 移動距離
		/// </summary>
		protected Vector3 m_AttackDistance = new Vector3(0f, 0f, 0f);

		/// <summary>Mechanimの更新を不定期に行うためのID</summary>
		protected int m_MechanimStateId;

		/// <summary>
		/// 移動開始位置
		/// </summary>
		protected Vector3 m_ActionStartPosition;
		/// <summary>
		/// 1MBの移動量
		/// </summary>
		protected Vector3 m_ActionMove;

		/// <summary>
		/// 地面からの高さ
		/// </summary>
		protected float m_LocalHeight;

		/// <summary>
		/// 開始時のﾛｰﾃｰｼｮﾝ
		/// </summary>
		protected Quaternion m_StartRotation;
		/// <summary>
		/// 移動の数値
		/// </summary>
		protected float m_MoveF;
		/// <summary>
		/// 移動の時間
		/// </summary>
		protected float m_MoveTime;
		/// <summary>
		/// 移動可能かのフラグ
		/// </summary>
		protected bool m_Move;
		/// <summary>
		/// 移動反転フラグ
		/// </summary>
		protected bool m_MoveReverse;

		/// <summary>
		/// 移動時間
		/// </summary>
		protected float m_MoveTimeMax = 1f;
		/// <summary>
		/// ﾃﾞﾓ中に移動時にﾀｰｹﾞｯﾄへ向くかのフラグ
		/// </summary>
		protected bool m_MoveRotate = true;
		/// <summary>
		/// ﾃﾞﾓの移動ｶｰﾌﾞ
		/// </summary>
		protected AnimationCurve m_MoveSpeedRate;

		/// <summary>
		/// ﾃﾞﾓｴﾃﾞｨﾀで初期化未完了か
		/// </summary>
		protected bool m_DemoEditorInitialize = true;

		/// <summary>
		/// 気の取得時のｳｨﾝﾄﾞｳの数
		/// </summary>
		protected int m_GetChakraEffectCount;
		/// <summary>
		/// 気の玉のｴﾌｪｸﾄになる要素
		/// </summary>
		protected ArrayList m_GetChakra = new ArrayList();

		/// <summary>
		/// 足元影を表示するか
		/// </summary>
		protected bool m_ShadowDisp = true;

		/// <summary>
		/// ﾋｯﾄｴﾌｪｸﾄを上書きするか
		/// </summary>
		protected bool m_isReserveHitEffect;
		/// <summary>
		/// ﾋｯﾄｴﾌｪｸﾄが上書きする場合は適用する属性
		/// </summary>
		protected Common.eElement m_ReserveHitEffectElement = Common.eElement.None;
		/// <summary>
		/// 属性
		/// </summary>
		protected Common.eElement m_Element;

		/// <summary>
		/// 時間
		/// </summary>
		protected float m_Time;

		/// <summary>
		/// 左手の武器
		/// </summary>
		protected aMbActorControllerCommonWeapon m_WeaponLeft;
		/// <summary>
		/// 右手の武器
		/// </summary>
		protected aMbActorControllerCommonWeapon m_WeaponRight;

		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生時間
		/// </summary>
		private float m_DamageTime;
		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生時間の限界
		/// </summary>
		private float m_DamageTimeLimit;
		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生の間隔
		/// </summary>
		private float m_DamageTimeNext;
		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生の間隔
		/// </summary>
		private float m_DamageSpan;
		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生の間隔にゆらぎ
		/// </summary>
		private float m_DamageSpanSwing;
		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの種類
		/// </summary>
		private eDamageMotion m_DamageMotion;

		/// <summary>
		/// Seconds left before the delay finishes. StartDelay sets it and updateDelayTimer counts
		/// it down by Time.deltaTime.
		/// </summary>
		protected float m_DelayTimer = 0f;
		/// <summary>
		/// Becomes true when the delay runs out, or at once for a zero delay. IsEndDelay reports
		/// this flag, and updateDelayTimer stops counting while it is set.
		/// </summary>
		protected bool m_DelayTimerOver = false;
		/// <summary>
		/// Set by SetDead and cleared by Resurrection. While set, movement, OnDemoMoveOn, Show and
		/// showBody(true) do nothing.
		/// </summary>
		protected bool m_Dead = false;
		/// <summary>
		/// Set only through SetDead(true) and cleared only in BattleInit.
		/// </summary>
		protected bool m_Getaway = false;
		
		/// <summary>
		/// 拡縮
		/// </summary>
		private float m_Scale;
		/// <summary>
		/// BattleMainで自分が何番目かの情報
		/// </summary>
		private int m_IndexBattleMain;

		/// <summary>
		/// 鎖系
		/// </summary>
		private cMbActorKusari m_Kusari;
		/// <summary>
		/// Cache filled by searchKusariJoint. No setter exists, so it stays null until that search
		/// finds a joint component.
		/// </summary>
		private cMbActorKusariJoint m_KusariJoint;
		/// <summary>
		/// 復帰用デモ名
		/// </summary>
		private string m_ReturnDemoName;

		/// <summary>
		/// 名前で収集したﾉｰﾄﾞ
		/// </summary>
		private Dictionary<string, GameObject> m_Nodes;

		/// <summary>
		/// 属性
		/// </summary>
		public Common.eElement Element
		{
			get
			{
				return (m_Element);
			}
			set
			{
				m_Element = value;
			}
		}

		/// <summary>
		/// True from the SetDead call onward, even while the death delay is still counting down
		/// before Dead() runs.
		/// </summary>
		public bool IsDead
		{
			get
			{
				return m_Dead;
			}
		}

		public bool IsGetaway
		{
			get
			{
				return m_Getaway;
			}
		}

		/// <summary>
		/// Only stores the value and does not touch the transform; setScale sets both.
		/// createSelectMarkNode divides by this value, so a zero scale puts the mark at an infinite
		/// height.
		/// </summary>
		public float Scale
		{
			get
			{
				return (m_Scale);
			}
			set
			{
				m_Scale = value;
			}
		}

		/// <summary>
		/// BattleMainで自分が何番目かの情報
		/// </summary>
		public int IndexBattleMain
		{
			// Passed as the target index to the per-target BattleCalc queries in OnDemoDamage_imp.
			get
			{
				return (m_IndexBattleMain);
			}
			set
			{
				m_IndexBattleMain = value;
			}
		}

		public cMbActorKusari Kusari
		{
			get
			{
				return (m_Kusari);
			}
			set
			{
				m_Kusari = value;
			}
		}

		/// <summary>
		/// Returns the cached joint only; call searchKusariJoint to fill it.
		/// </summary>
		public cMbActorKusariJoint KusariJoint
		{
			get
			{
				return (m_KusariJoint);
			}
		}
			/// <summary>
		/// Demoから変えたｽﾃｰﾄを初め状態に戻す
		/// </summary>
		public void DemoInit()
		{
			// Writes 0 to the Animator's "State" integer without changing m_MechanimStateId,
			// unlike SetMechanimStateId.
			int hash = Animator.StringToHash("State");
			Anim.SetInteger(hash, 0);
		}
		/// <summary>
		/// Demoの位置情報からmecanimのステートを決定する
		/// 基本的にアクションステートIDを設定する
		/// </summary>
		public void DemoInitFromStateId(int state_id)
		{
			// Only stores the id and does not push it to the Animator. If the id is above zero,
			// the next FixedUpdate sees it and calls SetMechanimStateId(0), which writes 0 to the
			// Animator.
			m_MechanimStateId = state_id;
		}

		/// <summary>
		/// 移動開始位置プロパティ
		/// </summary>
		public Vector3 StartPosition
		{
			get
			{
				return m_StartPosition;
			}
			set
			{
				// Setting the start also goes through the ActionStartPosition setter, so the
				// movement origin moves here and the accumulated move offset drops to zero.
				m_StartPosition = value;
				ActionStartPosition = m_StartPosition;
			}
		}

		/// <summary>
		/// 開始時のﾛｰﾃｰｼｮﾝ
		/// </summary>
		public Quaternion StartRotation
		{
			get
			{
				return m_StartRotation;
			}
			set
			{
				m_StartRotation = value;
			}
		}

		/// <summary>
		/// 移動到着位置プロパティ
		/// </summary>
		public Vector3 AttackPosition
		{
			get
			{
				return m_AttackPosition;
			}
			set
			{
				m_AttackPosition = value;
				// Recomputes m_AttackDistance so the actor stops 2 units (times its scale) short
				// of the new point. As a side effect this also resets the action start to the
				// actor's current world position. The stop point only changes when Demo is a
				// battle animation listener with a TargetNode.
				OnDemoSetMoveDistance(2f);
			}
		}

		/// <summary>
		/// 移動時間
		/// </summary>
		public float MoveTimeMax
		{
			get
			{
				return (m_MoveTimeMax);
			}
			set
			{
				m_MoveTimeMax = value;
			}
		}

		/// <summary>
		/// 移動開始位置
		/// </summary>
		private Vector3 ActionStartPosition
		{
			set
			{
				// A new origin must start with no accumulated offset, because updateMove_imp
				// places the actor at origin + m_ActionMove.
				m_ActionStartPosition = value;
				// Without this reset, a move started from the new origin would carry over the
				// offset built up by the previous move.
				m_ActionMove = Vector3.zero;
			}
		}

		/// <summary>
		/// 復帰用デモ名
		/// </summary>
		public string ReturnDemoName
		{
			get
			{
				return (m_ReturnDemoName);
			}
			set
			{
				m_ReturnDemoName = value;
			}
		}

		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake()
		{
			// 名前の収集をここで始める
			m_Nodes = SearchObjectFromNames(new string[] { "Bip001 Pelvis", "Bip001 Spine1", LABEL_HAND_L_OBJECT, LABEL_HAND_R_OBJECT});
			
			// m_Nodes is built before base.Awake runs. Later lookups use TryGetValue or
			// ContainsKey, so a name that was not found gives null, or the actor root for the
			// select mark.
			base.Awake();
		}

		/// <summary>
		/// Start
		/// </summary>
		override public void Start()
		{
			base.Start();

			// 前方向ﾎﾞｰﾝを探索する
			Transform foward_bone = Object.transform.Find("Dummy001");
			if (foward_bone != null)
			{
				// 前方向ﾎﾞｰﾝのｵﾌﾞｼﾞｪｸﾄを取得して
				// 自動ﾎﾞｰﾝ用のｺﾝﾎﾟｰﾈﾝﾄが付けられてるかﾁｪｯｸする
				m_AutoBoneManager = foward_bone.gameObject.GetComponent<cAutoBoneManager>();
			}

			// Runs after base.Start and passes a fixed 5 × 5 × 5 size to ChangeBoundSizes.
			ChangeBoundSizes(new Vector3(5.0f, 5.0f, 5.0f));
		}

		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{
			// The delay timer runs last, so a Dead() it triggers sees this frame's movement and
			// damage-motion updates already applied.
			base.Update();

			// 移動系の更新
			updateMove();

			// updateGetChakra is empty here; subclasses override it. It only runs while
			// m_GetChakra holds entries.
			if (m_GetChakra.Count > 0)
			{
				updateGetChakra();
			}

			// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生系の更新
			updateDamageMotion();
			updateDelayTimer();
		}


		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生時間を進める
		/// </summary>
		public void addDamageTime(float elapsed)
		{
			// Moves the damage clock forward without waiting for frames. The next
			// updateDamageMotion compares the new value against m_DamageTimeNext and
			// m_DamageTimeLimit.
			m_DamageTime += elapsed;
		}

		/// <summary>
		/// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生系の更新
		/// </summary>
		public void updateDamageMotion()
		{
			// A limit of zero or less means no continuous damage run is active.
			// OnDemoDamageContinuityStart starts one, and the reset below ends it.
			if (m_DamageTimeLimit <= 0.0f)
			{
				return;
			}

			// Example: span 0.5 and swing 0.2 give a first cue of 0.5 + 0–0.2, say 0.6 s. At 0.6
			// s, if layer 1 is in IdleAdditive, a damage motion plays and the next cue moves to
			// 0.6 + 0.5 + a new random part. If layer 1 is not idle, IdleAdditive is played and
			// the cue stays unchanged, so a later frame retries.
			if (m_DamageTimeNext <= m_DamageTime)
			{
				//ｱｸﾃｨﾌﾞｱﾆﾒｰｼｮﾝがﾀﾞﾒｰｼﾞｱﾆﾒｰｼｮﾝ以外なら
				//ﾀﾞﾒｰｼﾞｱﾆﾒｰｼｮﾝを再生する
				if (Anim.GetCurrentAnimatorStateInfo(1).IsName(LABEL_MOTION_IDLE))
				{
					// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生時間を更新する
					// 間隔はﾗﾝﾀﾞﾑ
					float theta = m_DamageSpanSwing * UnityEngine.Random.value;
					// The cue is added to, not reset from the current time, so late frames do not
					// push later cues back.
					m_DamageTimeNext += m_DamageSpan + theta;

					Anim.Play(getDamageMotionName(m_DamageMotion));
				}
				else
				{
					// Playing IdleAdditive here does not advance m_DamageTimeNext.
					Anim.Play(LABEL_MOTION_IDLE);
				}
			}

			// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生時間を進める
			m_DamageTime += Time.deltaTime;
			// When the run reaches its limit, all three values return to zero, so the early return
			// above fires until the next start.
			if (m_DamageTimeLimit <= m_DamageTime)
			{
				m_DamageTimeLimit = 0.0f;
				m_DamageTime = 0.0f;
				m_DamageTimeNext = 0.0f;
			}
		}

		/// <summary>
		/// ﾀﾞﾒｰｼﾞの継続再生開始
		/// </summary>
		public void OnDemoDamageContinuityStart(float limit)
		{
			// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生ﾃﾞｰﾀを初期化する
			m_DamageTimeLimit = limit;
			// The first cue is computed from the span and swing at this moment, so
			// OnDemoDamageContinuitySpan and OnDemoDamageContinuitySwing must be called before
			// this to take effect.
			m_DamageTime = 0.0f;

			//　再生のｲﾝﾀｰﾊﾞﾙを決める
			// 間隔はﾗﾝﾀﾞﾑ
			float theta = m_DamageSpanSwing * UnityEngine.Random.value;
			m_DamageTimeNext = m_DamageSpan + theta;
		}

		/// <summary>
		/// ﾀﾞﾒｰｼﾞの継続再生のインターバル
		/// </summary>
		public void OnDemoDamageContinuitySpan(float span)
		{
			// Base gap in seconds between repeated damage motions. It is read when the run starts
			// and after each motion that plays.
			m_DamageSpan = span;
		}

		/// <summary>
		/// ﾀﾞﾒｰｼﾞの継続再生のゆらぎ
		/// </summary>
		public void OnDemoDamageContinuitySwing(float swing)
		{
			// Upper bound of the random extra added to each gap. UnityEngine.Random.value is in
			// 0–1, so the extra ranges from zero to swing.
			m_DamageSpanSwing = swing;
		}

		/// <summary>
		/// FixedUpdate
		/// </summary>
		public override void FixedUpdate()
		{
			base.FixedUpdate();

			// ﾃﾞﾓの再生が終了した後の
			// mechanimのstateを再設定する
			if (m_MechanimStateId > 0)
			{
				// Any nonzero state id lasts at most until the next fixed step and then returns to
				// 0. For example, OnDemoMechanimStateReset sets 1 and the Animator is back at 0
				// after one FixedUpdate.
				SetMechanimStateId(0);
			}
		}

		/// <summary>
		/// 表示
		/// </summary>
		public override void Show()
		{
			// A dead actor ignores show requests, while Hide still works.
			if (m_Dead == true)
			{
				return;
			}

			// Showing goes through OnDemoShowReset, which also clears the reverse-move flag.
			OnDemoShowReset();
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public override void Hide()
		{
			// Hiding goes through the battle showBody, so the shadow and tracked effects are
			// hidden with the body.
			showBody(false);
		}


		/// <summary>
		/// 地面からの高さの設定
		/// </summary>
		/// <param name="height"> 地面からの高さ </param>
		public void SetLocalHeight(float height)
		{
			m_LocalHeight = height;
			// Reapplies the new height at once and also resets the movement origin.
			ResetLocalPosition();
		}

		/// <summary>
		/// ローカル座標の設定
		/// </summary>
		public void ResetLocalPosition()
		{
			// The actor sits at height h above its parent, and the parent transform is what
			// updateMove_imp moves.
			transform.localPosition = new Vector3(0f, m_LocalHeight, 0f);

			// 影のﾙｰﾄ
			Transform shadow = base.gameObject.transform.FindChild(LABEL_SHADOW_ROOT_OBJECT);
			if (shadow != null)
			{
				// 高さの分逆に動かすので、アクター全体が動いてても影は変わらない
				shadow.localPosition = new Vector3(0f, -m_LocalHeight, 0f);
			}

			//　ワールド座標いじるとき用に回転も初期化しておく
			transform.localRotation = Quaternion.identity;

			// Resets the origin to the stored start and clears the accumulated move offset.
			ActionStartPosition = m_StartPosition;
		}

		public void ResetLocalPositionDelay()
		{
		}

		/// <summary>
		///	初期の拡縮度を取得
		/// </summary>
		/// <returns>拡縮度</returns>
		public float GetScale()
		{
			// Only the local scale is read, so scaling on parent objects does not count.
			Vector3 scale = transform.localScale;
			// The three axis scales are reduced to one number through CSVector.arithmeticMean.
			float modelScale = CSVector.arithmeticMean(scale);
			return (modelScale);
		}
		/// <summary>
		///	カメラの注視位置を取得
		/// </summary>
		/// <returns>注視位置の高さ</returns>
		public float GetCameraHeight()
		{
			float modelScale = GetScale();
			float addHeight = m_LocalHeight;	// 足が地面にめり込んでいるため、足の高さ分上げる
			// Example: scale 1.2 and height 0.1 give 1.2 - 1 + 0.1 = 0.3. A scale of 1 at ground
			// level gives 0.
			float ret = modelScale - 1.0f + addHeight;
			return (ret);
		}

		////////////////////////////////////////////////////////////////////////////////////////////////
		#region 常設エフェクト

		/// <summary>エフェクト保持用Dictionary</summary>
		private Dictionary<string, cMbParticleController> m_accompanyEffectDict = new Dictionary<string, cMbParticleController>();

		/// <summary>常設エフェクトを表示する</summary>
		/// <param name="particleName">表示するエフェクトの生成時の名前</param>
		/// <param name="objectName">取得に使う名前</param>
		/// <param name="flag">表示・非表示</param>
		/// <param name="target">表示する親のデータ</param>
		public cMbParticleController SetAccompanyEffect(string particleName, string objectName, bool flag, Transform target)
		{
			// 表示の場合
			if (flag && cSceneControllerBattleMain.EnableParticle)
			{
				// サムライの子に指定したエフェクトを作成する
				cMbParticleController effect = CommonSettings_InstantiateReservedParticle(particleName, base.gameObject);

				// The instantiate call can return null; the result is stored under the name either
				// way.
				if (effect != null)
				{
					// The effect is first made a child of the actor. If a target is given, it is
					// then moved under the target while keeping its local transform, so the prefab
					// offset applies relative to the target.
					effect.transform.parent = transform;

					// エフェクトの親を指定（なくてもいいように）
					if (target != null)
					{
						CSTransform.SetParentNoChangeLocalTransform(effect.gameObject, target.gameObject, true);
					}

					// The object name doubles as the dictionary key and the scene object's name.
					effect.transform.name = objectName;	// Scene.FindObjectで探索するための名前を指定
				}

				// 管理Dictionaryに格納
				m_accompanyEffectDict[objectName] = effect;

				// エフェクトのobjectを返却
				return (effect);
			}
			// 非表示の場合
			else
			{
				// This branch also runs when a show request arrives while particles are disabled,
				// so such a request removes any effect already tracked under that name.
				if (m_accompanyEffectDict.ContainsKey(objectName))
				{
					// 破棄するエフェクトのゲームオブジェクトを取得
					GameObject destroyParticleObj = m_accompanyEffectDict[objectName].gameObject;

					// ゲームオブジェクトの破棄
					GameObject.Destroy(destroyParticleObj);

					// 管理Dictionaryから外す
					m_accompanyEffectDict.Remove(objectName);
				}
			}

			// デフォルトは何もしない
			return (null);
		}

		/// <summary>常設エフェクトを破棄する</summary>
		/// <param name="objectName">取得に使う名前</param>
		private void DestroyAccompanyEffect(string objectName)
		{
			// 常設エフェクトが存在するか
			if (m_accompanyEffectDict.ContainsKey(objectName))
			{
				// 破棄するエフェクトのゲームオブジェクトを取得
				GameObject destroyParticleObj = m_accompanyEffectDict[objectName].gameObject;

				// エフェクトのゲームオブジェクトが存在した場合のみ実行
				if (destroyParticleObj != null)
				{
					// 管理Dictionaryから外す
					m_accompanyEffectDict.Remove(objectName);

					// ゲームオブジェクトの破棄
					GameObject.Destroy(destroyParticleObj);
				}
			}
		}

		/// <summary>エフェクトの破棄処理以外</summary>
		/// <param name="objectName">取得に使う名前</param>
		/// <param name="callaback">エフェクトのゲームオブジェクトが存在した場合のみ行われる処理</param>
		private void ExecAccompanyEffect(string objectName, Action<GameObject> callaback)
		{
			// 常設エフェクトが存在するか
			if (m_accompanyEffectDict.ContainsKey(objectName))
			{
				// エフェクトのゲームオブジェクトを取得
				GameObject effect = (m_accompanyEffectDict[objectName].gameObject);

				// 取得したエフェクトのゲームオブジェクトが存在していたら
				if (effect != null)
				{
					// The callback gets only live objects: Unity objects that have already been
					// destroyed compare equal to null and are skipped.
					callaback(effect);
				}
			}
		}

		/// <summary>ｽﾀﾝｴﾌｪｸﾄを出している途中かどうか</summary>
		public bool isSetDownEffect()
		{
			// 取得したエフェクト内に"StunEffect"が
			// 作成されていれば値を返す
			return (m_accompanyEffectDict.ContainsKey(LABEL_STUN_OBJECT));
		}

		/// <summary>ｽﾀﾝｴﾌｪｸﾄの制御</summary>
		/// <param name="flag">表示・非表示</param>
		public void SetDownEffect(bool flag)
		{
			// 1つ目の引数にはリソースマネージャで
			// 管理しているキー名を指定する（リソースマネージャ参照）
			// falseは重複防止（出している場合は引数で渡した処理を行わないように）
			if (!flag || !isSetDownEffect())
			{
				// Hide requests always pass. Show requests pass only while no effect is tracked
				// under LABEL_STUN_OBJECT. The "Stun" particle is attached under StunRoot.
				SetAccompanyEffect("Stun", LABEL_STUN_OBJECT, flag, StunRoot.transform);
			}
		}


		/// <summary>ｽｳｫｰﾝｴﾌｪｸﾄを出している途中かどうか</summary>
		public bool isSetStunEffect()
		{
			// 取得したエフェクト内に"SwoonEffect"が
			// 作成されていれば値を返す
			return (m_accompanyEffectDict.ContainsKey(LABEL_SWOON_OBJECT));
		}

		/// <summary>ｽｳｫｰﾝｴﾌｪｸﾄの制御</summary>
		/// <param name="flag">表示・非表示</param>
		public void SetStunEffect(bool flag)
		{
			// 1つ目の引数にはリソースマネージャで
			// 管理しているキー名を指定する（リソースマネージャ参照）
			// falseは重複防止（出している場合は引数で渡した処理を行わないように）
			if (!flag || !isSetStunEffect())
			{
				// Same guard as SetDownEffect, but this one controls the "Swoon" particle under
				// LABEL_SWOON_OBJECT, also attached under StunRoot.
				SetAccompanyEffect("Swoon", LABEL_SWOON_OBJECT, flag, StunRoot.transform);
			}
		}

		/// <summary>闘気開放ｴﾌｪｸﾄの制御</summary>
		/// <param name="flag">表示・非表示</param>
		public void SetBurstEffect(bool flag)
		{
			// This call has no presence check, so a repeated show replaces the tracked entry for
			// LABEL_BURST_OBJECT.
			SetAccompanyEffect("Burst", LABEL_BURST_OBJECT, flag, transform);
		}

		/// <summary>ｵｰﾗﾁｪｲﾝｴﾌｪｸﾄの制御</summary>
		/// <param name="flag">表示・非表示</param>
		public void SetAuraEffect(bool flag)
		{
			// The effect is first parented to the actor root. A null return means the effect was
			// hidden, or particles are off, or the instantiate call failed.
			cMbParticleController effect = SetAccompanyEffect("Aura", LABEL_AURA_OBJECT, flag, transform);

			// 生成した場合、背骨にペアレントをつける
			if (effect != null)
			{
				GameObject bone = null;
				if (m_Nodes.TryGetValue("Bip001 Spine1", out bone))
				{
					// The aura is moved under the "Bip001 Spine1" node if Awake found it. The last
					// argument passes whether the bone and effect are on different layers.
					CSTransform.SetParentNoChangeLocalTransform(effect.gameObject, bone, bone.layer != effect.gameObject.layer);
				}
			}
		}
		
		public virtual void destroyAuraEffect()
		{
			// Removes and destroys the tracked aura only if its object still exists.
			DestroyAccompanyEffect(LABEL_AURA_OBJECT);
		}

		#endregion
		////////////////////////////////////////////////////////////////////////////////////////////////

		#region ワンショットエフェクト

		/// <summary>一回再生して勝手にDestroyされるタイプ</summary>
		public cMbParticleController DisplayOneShotEffect(string particleName, Transform target = null, string objectName = "")
		{
			// When particles are disabled in battle, no one-shot effect is created and null is
			// returned.
			if (!cSceneControllerBattleMain.EnableParticle)
			{
				return null;
			}

			if (particleName == string.Empty)
			{
				// 再生するエフェクト名を指定していない場合エフェクトを再生しない
				return null;
			}

			// Example: particleName "Guard" with no objectName gives an object named
			// "Guard_Effect".
			if (objectName == string.Empty)
			{
				// エフェクト名が指定しなかったらデフォルトで"ワークのエフェクト名"を指定する
				objectName = particleName + "_Effect";
			}

			// サムライの子に指定したエフェクトを作成する
			cMbParticleController effect = CommonSettings_InstantiateReservedParticle(particleName, base.gameObject);

			if (effect != null)
			{
				// The same parenting as persistent effects: first under the actor, then under the
				// optional target. Nothing is stored in m_accompanyEffectDict.
				effect.transform.parent = transform;

				// エフェクトの親を指定（なくてもいいように）
				if (target != null)
				{
					CSTransform.SetParentNoChangeLocalTransform(effect.gameObject, target.gameObject, true);
				}

				effect.transform.name = objectName;	// Scene.FindObjectで探索するための名前を指定
			}

			// エフェクトのobjectを返却
			return (effect);
		}

		/// <summary>ｽﾃｰﾀｽの強化のｴﾌｪｸﾄ</summary>
		public void DisplayBuffEffect()
		{
			// The status wrappers below pass only a particle key. Their effects spawn under the
			// actor with the default name key + "_Effect".
			DisplayOneShotEffect("StatusUP");
		}
		/// <summary>行動不可のエフェクト</summary>
		public void DisplayBanActionEffect()
		{
			DisplayOneShotEffect("ATK_Anti");
		}
		/// <summary>行動阻害のエフェクト</summary>
		public void DisplayAntiActionEffect()
		{
			DisplayOneShotEffect("ATK_Cancel");
		}
		/// <summary>行動封印のエフェクト</summary>
		public void DisplayBindEffect()
		{
			DisplayOneShotEffect("Bind");
		}
		/// <summary>毒のエフェクト</summary>
		public void DisplayPoisonEffect()
		{
			DisplayOneShotEffect("Poison1");
		}
		/// <summary>劇毒のエフェクト</summary>
		public void DisplayHeavyPoisonEffect()
		{
			DisplayOneShotEffect("Poison2");
		}
		/// <summary>ﾈｶﾞﾃｨﾌﾞ効果１種の解除のｴﾌｪｸﾄ</summary>
		public void DisplayCureNegativeStatusEffect()
		{
			DisplayOneShotEffect("NegaRecover");
		}
		/// <summary>ﾎﾟｼﾞﾃｨﾌﾞ効果１種の解除のｴﾌｪｸﾄ</summary>
		public void DisplayErasePositiveStatusEffect()
		{
			DisplayOneShotEffect("PosiOff");
		}
		/// <summary>混乱のエフェクト</summary>
		public void DisplayConfusionEffect()
		{
			DisplayOneShotEffect("Confusion");
		}
		/// <summary>怒りのエフェクト</summary>
		public void DisplayFuryEffect()
		{
			DisplayOneShotEffect("Fury");
		}
		/// <summary>ｽﾃｰﾀｽの弱体</summary>
		public void DisplayStatusDownEffect()
		{
			DisplayOneShotEffect("StatusDown");
		}
		/// <summary>状態異常吸収</summary>
		public void DisplayAbsorptionEffect()
		{
			DisplayOneShotEffect("Absorb");
		}
		/// <summary>反射のエフェクト</summary>
		public void DisplayReflexEffect()
		{
			DisplayOneShotEffect("Reflect");
		}
		/// <summary>弱体のエフェクト</summary>
		public void DisplayWeaknessEffect()
		{
			DisplayOneShotEffect("Weakness");
		}
		/// <summary>CP回復のエフェクト</summary>
		public void DisplayHealCPEffect()
		{
			DisplayOneShotEffect("CPUP");
		}
		/// <summary>防御のエフェクト</summary>
		public void DisplayGuardEffect()
		{
			DisplayOneShotEffect("Guard");
		}

		/// <summary>
		/// 回復
		/// hpが多いと値も大きくなる
		/// </summary>
		/// <param name="level"></param>
		public void DisplayHealHPEffect(int level)
		{
			// Only levels 0–4 are accepted. Anything outside that range shows nothing.
			if (level < 0 || level > 4)
			{
				return;
			}
			// The level is shifted by one and padded to two digits, for example level 2 gives
			// "HealLv03".
			DisplayOneShotEffect("HealLv" + string.Format("{0:00}", level + 1));
		}

		/// <summary>
		/// 登場時の
		/// </summary>
		public virtual void DisplayAdventEffect()
		{
		}

		/// <summary>
		/// ワープ
		/// </summary>
		public virtual void DisplayWarpEffect()
		{
		}

		/// <summary>
		/// ワープ
		/// </summary>
		public virtual void DisplayWarpBackEffect()
		{
		}

		/// <summary>
		/// 属性CP回収時のエフェクト
		/// </summary>
		public void DisplayChakraOutEffect(Common.eElement element)
		{
			// Needs the battle main scene for its UI. Without a parent scene nothing is shown.
			if (ParentScene != null)
			{
				var scene = ParentScene as cSceneControllerBattleMain;
				cPrefabControllerBattleUIMain ui = scene.UIMain;

				GameObject bone = null;
				// The UI particle starts at the world position of the pelvis node. If Awake did
				// not find that node, nothing happens.
				if (m_Nodes.TryGetValue("Bip001 Pelvis", out bone))
				{
					cMbParticleController chakraParticle = ui.CreateUIParticleFromWorld("UE_CKG01", bone.transform.position);
					// Checks four team order slots. A slot that is empty, has no samurai or holds
					// a dead one is skipped without creating a monitor.
					for (int index = 0; index < 4; index++)
					{
						cPrefabControllerBattleUIOrderItem item = ui.GetSamuraiTeamOrder(index);
						if (item == null)
						{
							continue;
						}
						if (item.Samurai == null)
						{
							continue;
						}
						if (item.Samurai.IsDead == false)
						{
							// Each living member gets its own monitor object, which carries the
							// particle from the pelvis to that member's order item.
							GameObject partObject = new GameObject("ChakraParticleMonitor" + (index));
							cMbChakraParticleMonitor partMonitor = partObject.AddComponent<cMbChakraParticleMonitor>();
							partMonitor.m_From = chakraParticle.transform.position;
							partMonitor.m_To = item.Object.transform.position;
							// The delay uses the slot index, so skipped slots leave gaps. Example:
							// slot 3 waits 3 × 0.1 = 0.3 s even if slot 2 was skipped.
							partMonitor.m_delay = VALUE_FLASH_WAIT * index;
							partMonitor.main = ui;
							partMonitor.m_index = index;
						}
					}
				}
			}
		}

		/// <summary>
		/// 属性CP回収時のエフェクト
		/// </summary>
		public void DisplayChakraGetEffect(Common.eElement element, int num = 0)
		{
		}

		public void DisplayChakraGetEffect(ArrayList elements)
		{
		}

		public void DisplayChakraGetAfterEffect(Common.eElement element)
		{
		}

		/// <summary>
		/// 属性CP回収時のエフェクト
		/// </summary>
		virtual protected void updateGetChakra()
		{

		}

		#endregion

		/// <summary>
		/// 待機
		/// </summary>
		/// <param name="sec"></param>
		protected bool wait(float sec = 0.16666667f)
		{
			// m_Time is shared by every caller of wait. The method returns true while time is
			// still accumulating and false once the limit is reached, resetting the clock at that
			// point. At 60 fps the default of about 1/6 s ends after roughly ten calls.
			m_Time += Time.deltaTime;
			if (m_Time >= sec)
			{
				m_Time = 0f;
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// 一定時間待つ
		/// </summary>
		public void StartDelay(float sec)
		{
			m_DelayTimer = sec;
			m_DelayTimerOver = false;
			// A zero delay finishes at once. updateDelayTimer then skips the countdown, so Dead()
			// is not reached through it. A negative delay is not zero, so it finishes on the next
			// update.
			if (m_DelayTimer == 0.0f)
			{
				m_DelayTimerOver = true;
			}
		}

		/// <summary>
		/// 待ちが終わったか
		/// </summary>
		public bool IsEndDelay()
		{
			return (m_DelayTimerOver);
		}

		/// <summary>
		/// 待ちの処理
		/// </summary>
		public void updateDelayTimer()
		{
			if (m_DelayTimerOver == false)
			{
				// Counts down with the frame time. Values at or below zero are clamped to 0 and
				// mark the wait finished.
				m_DelayTimer -= Time.deltaTime;
				if (m_DelayTimer <= 0.0f)
				{
					m_DelayTimer = 0.0f;
					m_DelayTimerOver = true;
					// Dead() runs once per delay, and only if the actor was marked dead when the
					// delay ran out.
					if (m_Dead)
					{
						Dead();
					}
				}
			}
		}

		/// <summary>
		/// 死状態にする
		/// </summary>
		public virtual void SetDead(bool isGetaway = false, float delay = VALUE_DEAD_WAIT)
		{
			// 死亡ﾓｰｼｮﾝを見つける
			foreach (AnimationClip animation_clip in this.Anim.runtimeAnimatorController.animationClips)
			{
				// Only the first clip named "Dead" in the Animator's controller is used. Without
				// one, no death motion plays and the delay stays as passed in.
				if (animation_clip.name == "Dead")
				{
					// 死亡ﾓｰｼｮﾝを再生する
					Anim.Play("Dead");

					// 死亡ﾓｰｼｮﾝ終了から削除されるまでの時間をﾓｰｼｮﾝの長さから求める
					if (delay < animation_clip.length)
					{
						// The delay is never shorter than the clip. Example: default 0.5 with a
						// 1.2 s clip gives 1.2; a 0.3 s clip keeps 0.5.
						delay = animation_clip.length;
					}

					break;
				}
			}

			// The countdown starts before m_Dead is set. Both happen in the same call, so
			// updateDelayTimer always sees the dead flag when the delay expires.
			StartDelay(delay);
			m_Dead = true;
			if(isGetaway)
				m_Getaway = true;
		}

		/// <summary>
		/// 死
		/// </summary>
		/// <param name="effect">死亡時のｴﾌｪｸﾄを再生するフラグ</param>
		public virtual void Dead(bool effect = true)
		{
		}

		/// <summary>
		/// ﾊﾞﾄﾙ終了後の行動
		/// </summary>
		public virtual void Escape()
		{
		}

		/// <summary>
		/// ﾊﾞﾄﾙ終了後の行動
		/// </summary>
		public virtual void Resurrection()
		{
			// Clears only the dead flag. m_Getaway, the delay state and any paused movement stay
			// as they were, so a move still marked active resumes.
			m_Dead = false;
		}

		#region 移動

		/// <summary>
		/// 移動終了時の処理
		/// </summary>
		private void updateMoveEnd()
		{
			// 移動終了時に移動量を消すことで
			// 移動終了時にｳﾛｳﾛしなくなる
			if (m_Move == false)
			{
				// The final position has already been written to the parent, so clearing here only
				// resets the accumulator for the next move.
				m_ActionMove = Vector3.zero;
				// Dropping the curve makes the next move linear unless OnDemoSetMoveSpeedRate is
				// called again.
				m_MoveSpeedRate = null;
			}
		}

		/// <summary>
		/// 移動処理本体
		/// </summary>
		private void updateMove_imp()
		{
			// Forward moves use elapsed time. Reversed moves use remaining time, so the rate runs
			// from 1 down to 0.
			float setTime = (m_MoveReverse == false ? m_MoveTime : m_MoveTimeMax - m_MoveTime);
			float rate;
			if (m_MoveSpeedRate != null)
			{
				// The curve is sampled at the fraction of the move time, from 0 to 1.
				rate = m_MoveSpeedRate.Evaluate(setTime / m_MoveTimeMax);
			}
			else
			{
				rate = setTime / m_MoveTimeMax;
			}
			// setTime is reused to hold the change in rate since the last frame. m_MoveF keeps the
			// previous rate so that only the new part is added.
			setTime = rate - m_MoveF;
			m_MoveF = rate;
			Vector3 move = Vector3.zero;
			if (m_MoveTimeMax > 0.0f)
			{
				// Example: start (0,0,-4), target (0,0,2), 1 s move. At 0.25 s the linear rate is
				// 0.25, so the change is 0.25 and the move is (0,0,1.5), placing the actor at
				// (0,0,-2.5). With m_MoveTimeMax at zero the rate is NaN, but this guard keeps the
				// move at zero.
				move = (m_AttackDistance - m_ActionStartPosition) * setTime;
			}

			// 1MBの総移動量
			m_ActionMove += move;

			// ActionStartPosition + m_ActionMoveで本来の指定位置
			Vector3 pos = m_ActionStartPosition + m_ActionMove;

			// Moves the parent's world position. The actor itself keeps its local height offset
			// under it.
			transform.parent.position = pos;
		}

		/// <summary>
		/// 移動可能時の処理
		/// </summary>
		protected virtual void updateMove()
		{
			// A dead actor freezes in place. m_Move and m_MoveTime are kept, so the move continues
			// after Resurrection.
			if (m_Dead)
			{
				// 死亡しているなら
				// 一時停止
				return;
			}

			// 移動
			if (m_Move)
			{
				m_MoveTime += Time.deltaTime;
				// Clamping to the end time makes the final frame evaluate the full rate, so a
				// linear move lands exactly on m_AttackDistance.
				if (m_MoveTime >= m_MoveTimeMax)
				{
					m_MoveTime = m_MoveTimeMax;
					m_Move = false;
				}

				//移動処理
				updateMove_imp();

				// 移動終了処理
				updateMoveEnd();
			}
		}

		/// <summary>
		/// 指定した距離に移動
		/// 単位:ﾒｰﾄﾙ　Scaleは考慮しない
		/// </summary>
		/// <param name="distance">指定距離</param>
		public virtual void OnDemoSetMoveDistanceNoScale(float distance)
		{
			// Uses a scale of 1, so the stop distance is taken in world units as given.
			SetMoveDistance(distance, false);
		}

		/// <summary>
		/// 指定した距離に移動
		/// 単位:ﾒｰﾄﾙ　Scaleも考慮する
		/// </summary>
		/// <param name="distance">指定距離</param>
		public virtual void OnDemoSetMoveDistance(float distance)
		{
			// The stop distance is multiplied by the mean local scale, so larger actors stop
			// farther from the target.
			SetMoveDistance(distance, true);
		}

		/// <summary>
		/// 指定位置へ移動
		/// </summary>
		/// <param name="position">ﾜｰﾙﾄﾞ座用</param>
		public virtual void OnDemoSetMovePosition(Vector3 position)
		{
			// (訳) 各アクターの初期位置を、現在の位置に再設定する
			ActionStartPosition = base.gameObject.transform.position;
			// The end point is used directly, with no stop distance and no scale, and no demo
			// target is needed.
			m_AttackDistance = position;
		}

		/// <summary>
		/// 指定した距離に移動
		/// </summary>
		/// <param name="distance">移動距離</param>
		public virtual void SetMoveDistance(float distance, bool scaleFlag = true)
		{
			// 各アクターの初期位置を、現在の位置に再設定する
			ActionStartPosition = base.gameObject.transform.position;

			// Without a battle animation listener that has a TargetNode, only the origin is reset
			// and the previous end point stays.
			aMbBattleDemoCameraAnimationListener demoBattle = this.Demo as aMbBattleDemoCameraAnimationListener;
			if (demoBattle != null)
			{
				if (demoBattle.TargetNode != null)
				{
					if (demoBattle.TargetNode.Actor == null)
					{
						// A missing actor on the target node only logs a warning. The distance is
						// still computed from m_AttackPosition.
						Debug.LogWarning("target actor is not found! : " + demoBattle.TargetNode);
					}

					// 対象との距離に補正をかける

					// ﾃﾞﾌｫﾙﾄのｽｹｰﾙ1を通常の値と認識し、それに補正をかける
					float modelScale = 1f;
					if (scaleFlag)
					{
						Vector3 scale = transform.localScale;
						modelScale = CSVector.arithmeticMean(scale);
					}

					// 現在の距離をdとし、m_AttackPositionとm_ActionStartPositionの距離を求める
					float d = Vector3.Distance(m_ActionStartPosition, m_AttackPosition);
					if (d != 0.0f)
					{
						// 補正をかけた距離
						float t = (d - (distance * modelScale)) / d;
						// 位置を求める

						m_AttackDistance = Vector3.Lerp(m_ActionStartPosition, m_AttackPosition, t);
					}
					else
					{
						// When the origin already sits on the attack point, the end point is that
						// point.
						m_AttackDistance = m_AttackPosition;
					}
				}
			}
		}

		/// <summary>
		/// ﾗｲﾝの移動時間設定
		/// </summary>
		/// <param name="time">該当行で指定された時間</param>
		public virtual void OnDemoSetMoveTime(float time)
		{
			// Resets the elapsed time but not m_Move, so calling this during a move restarts its
			// timing from the current rate.
			m_MoveTimeMax = time;
			// 毎回初期化する
			m_MoveTime = 0f;
		}


		/// <summary>
		/// アニメーションカーブの設定
		/// </summary>
		/// <param name="curve">該当行で指定されたアニメーションカーブ</param>
		public virtual void OnDemoSetMoveSpeedRate(AnimationCurve curve)
		{
			// Clearing the previous rate stops the first frame on a new curve from being measured
			// against the old curve's last value.
			m_MoveF = 0f;
			m_MoveSpeedRate = curve;
		}

		/// <summary>
		/// ﾃﾞﾓで移動開始
		/// </summary>
		public virtual void OnDemoMoveOn()
		{
			if (m_Dead)
			{
				// 死亡しているなら
				// 移動しない
				return;
			}

			// 移動時にﾀｰｹﾞｯﾄの方を向く設定なら移動方向を向く
			if (m_MoveRotate == true)
			{
				// The actor turns toward AttackPosition before moving. In the standalone demo tool
				// this call also sets up the start and target.
				OnDemoLookTarget();
			}

			// Each start begins at zero time and zero rate, so the accumulated offset grows from
			// the origin set by the last SetMoveDistance, StartPosition or ResetLocalPosition
			// call.
			m_MoveTime = 0.0f;
			m_Move = true;
			m_MoveF = 0f;
		}

		/// <summary>
		/// ﾃﾞﾓで移動終了
		/// </summary>
		public virtual void OnDemoMoveOff()
		{
			if (m_Move == true)
			{
				// Jumping to the end time makes the next step add whatever rate is still missing,
				// so the actor ends exactly at the end point, or at the origin for a reversed
				// move.
				m_MoveTime = m_MoveTimeMax;

				// 終了位置に正しく移動する
				updateMove_imp();

				// Has no effect when no move is running.
				m_Move = false;

				// 移動終了処理
				updateMoveEnd();
			}
		}

		/// <summary>
		/// ﾃﾞﾓで移動方向反転
		/// </summary>
		/// <param name="reverse">反転の指定値　1以上:反転　1未満:正方向</param>
		public virtual void OnDemoMoveMode(int reverse)
		{
			// Any positive value reverses the move; zero or a negative value moves forward.
			// OnDemoShowReset clears this flag.
			m_MoveReverse = (reverse > 0 ? true : false);
		}

		/// <summary>
		/// 移動時にﾀｰｹﾞｯﾄの方を向くフラグの設定
		/// </summary>
		/// <param name="isrot">回転の指定値　1以上:回転 1未満:しない</param>
		public virtual void OnDemoSetMoveRotationFlag(int isrot)
		{
			// Any positive value enables turning toward the target when a move starts.
			m_MoveRotate = (isrot > 0 ? true : false);
		}

		/// <summary>
		/// ﾃﾞﾓ中にﾀｰｹﾞｯﾄの方を向く
		/// </summary>
		public virtual void OnDemoLookTarget()
		{
			aMbBattleDemoCameraAnimationListener p_demo;

			// 一戦対戦のデモ再生ツールで実行していた場合
			if (ParentScene == null)
			{
				// The field starts as true, so this setup runs only after something has set it to
				// false, and then only once.
				if (!m_DemoEditorInitialize)
				{
					m_DemoEditorInitialize = true;

					// TransformからActorの初期位置と回転を取得する
					StartPosition = base.gameObject.transform.position;
					StartRotation = base.gameObject.transform.rotation;

					// 移動先のActorの位置を取得する
					p_demo = Demo as aMbBattleDemoCameraAnimationListener;
					if (p_demo != null)
					{

						if (p_demo.TargetNode.Actor == null)
						{
							Debug.LogWarning("target actor is not found! : " + p_demo.TargetNode);
						}

						// Going through the AttackPosition property also recomputes the end point
						// 2 scaled units short of the target node.
						AttackPosition = p_demo.TargetNode.transform.position;
					}
					else
					{
					    Debug.LogWarning("Demo is null");
				    }
				}
			}

			// ﾀｰｹﾞｯﾄの方向を得る
			Quaternion rotation = Quaternion.LookRotation(AttackPosition - base.gameObject.transform.position);
			// Only the y and w parts are kept, which reduces the look rotation to a turn about the
			// vertical axis.
			rotation.x = 0f;
			rotation.z = 0f;


			base.gameObject.transform.rotation = rotation;
		}

		/// <summary>
		/// ﾃﾞﾓ中に方向をﾃﾞﾌｫﾙﾄに戻す
		/// </summary>
		public virtual void OnDemoResetRotation()
		{
			// Restores the rotation saved in StartRotation, which the standalone demo setup fills
			// from the transform.
			base.gameObject.transform.rotation = StartRotation;
		}

		protected virtual void showShadow(bool flag)
		{
			// Showing needs both the request and m_ShadowDisp. After OnDemoHideShadow, the shadow
			// stays hidden even when the body is shown again.
			bool show = (flag && (m_ShadowDisp == true));
			if (shadow != null)
			{
				shadow.GetComponent<MeshRenderer>().enabled = show;
			}
		}
		#endregion

		public virtual void OnDemoShowShadow()
		{
			// Clears the demo override and shows the shadow at once, even if the body is hidden.
			m_ShadowDisp = true;
			showShadow(true);
		}
		public virtual void OnDemoHideShadow()
		{
			m_ShadowDisp = false;
			// Sets the demo override so later body shows keep the shadow hidden.
			showShadow(false);
		}

		public virtual void OnDemoShadowModeNoAction()
		{
			// Passes the NoAction mode to the shadow controller under the shadow root.
			changeShadowMode(cMbActorShadow.eMode.NoAction);
		}
		public virtual void OnDemoShadowModeComeWith()
		{
			changeShadowMode(cMbActorShadow.eMode.ComeWith);
		}

		private void changeShadowMode(cMbActorShadow.eMode mode)
		{
			// 影のﾙｰﾄ
			Transform shadow = base.gameObject.transform.FindChild(LABEL_SHADOW_ROOT_OBJECT);
			if (shadow != null)
			{
				cMbActorShadow shadow_controll = shadow.GetComponent<cMbActorShadow>();
				if (shadow_controll != null)
				{
					shadow_controll.Mode = mode;
				}
			}
		}
		/// <summary>
		/// 固有ｴﾌｪｸﾄの表示切り替え制御
		/// </summary>
		/// <param name="isshow">表示制御するかのフラグ</param>
		public virtual void showSpecialEffect(bool isshow)
		{
		}

		/// <summary>
		/// 固有ｴﾌｪｸﾄの表示切り替え本体
		/// </summary>
		/// <param name="obj">対象のｵﾌﾞｼﾞｪｸﾄ</param>
		/// <param name="flag">表示するかのフラグ</param>
		protected virtual void showEffect(GameObject obj, bool flag)
		{
			if (obj != null)
			{
				// Inactive effects stay in m_accompanyEffectDict, so the isSet checks still report
				// them.
				CSTransform.SetSafeActive(obj, flag);
			}
		}

		/// <summary>
		/// ﾀﾞｳﾝｴﾌｪｸﾄの表示切り替え制御
		/// </summary>
		/// <param name="flag">表示するかのフラグ</param>
		protected virtual void showDownEffect(bool flag)
		{
			// The Stun key holds the particle created by SetDownEffect.
			this.ExecAccompanyEffect(LABEL_STUN_OBJECT, (down) =>
			{
				showEffect(down, flag);
			});
		}

		/// <summary>
		/// ｽﾀﾝｴﾌｪｸﾄの表示切り替え制御
		/// </summary>
		/// <param name="flag">表示するかのフラグ</param>
		protected virtual void showStunEffect(bool flag)
		{
			// The Swoon key holds the particle created by SetStunEffect.
			this.ExecAccompanyEffect(LABEL_SWOON_OBJECT, (stun) =>
			{
				showEffect(stun, flag);
			});
		}

		/// <summary>
		/// 闘気ﾊﾞｰﾅｽﾄｴﾌｪｸﾄの表示切り替え制御
		/// </summary>
		/// <param name="flag">表示するかのフラグ</param>
		protected virtual void showBurstEffect(bool flag)
		{
			this.ExecAccompanyEffect(LABEL_BURST_OBJECT, (burst) =>
			{
				showEffect(burst, flag);
			});
		}

		/// <summary>
		/// ｵｰﾗﾁｪｲﾝｴﾌｪｸﾄの表示切り替え対象
		/// </summary>
		/// <param name="flag">表示するかのフラグ</param>
		protected virtual void showAuraEffect(bool flag)
		{
			this.ExecAccompanyEffect(LABEL_AURA_OBJECT, (aura) =>
			{
				showEffect(aura, flag);
			});
		}

		/// <summary>
		/// ﾊﾟｰﾃｨｸﾙの表示切り替え制御
		/// </summary>
		/// <param name="flag">表示するかのフラグ</param>
		protected virtual void showParticleEffect(bool flag)
		{
			// Each reserved particle entry that has a node triggers a full scan of the actor's
			// children, inactive ones included.
			foreach (cReservedParticle rp in Settings.ReservedParticleList)
			{
				if (rp == null || rp.Node == null)
				{
					continue;
				}

				Transform[] parts = GetComponentsInChildren<Transform>(true);
				foreach (Transform part in parts)
				{
					// Children are matched by the prefab's name. Every renderer under a matching
					// child is switched, while the objects themselves stay active.
					if (part.name != rp.ParticlePrefab.name)
					{
						continue;
					}
					Renderer[] particles = part.GetComponentsInChildren<Renderer>(true);
					foreach (Renderer particle in particles)
					{
						particle.enabled = flag;
					}
				}
			}
		}

		/// <summary>
		/// ﾊﾞﾄﾙのｱｸﾀｰの体制御
		/// 足元影とｵｰﾗとﾀﾞｳﾝも
		/// </summary>
		/// <param name="flag">表示するかのフラグ</param>
		/// <returns>結果</returns>
		protected override bool showBody(bool flag)
		{
			// 死亡していたら体の表示制御しない
			if (flag && m_Dead)
			{
				// A dead actor cannot be shown, but hiding it still works.
				return (false);
			}


			// 体制御
			if (base.showBody(flag))
			{
				// 足元影制御
				showShadow(flag);

				// ﾀﾞｳﾝｴﾌｪｸﾄ制御
				showDownEffect(flag);

				// ｽﾀﾝｴﾌｪｸﾄ制御
				showStunEffect(flag);

				// 闘気ﾊﾞｰﾅｽﾄｴﾌｪｸﾄ制御
				showBurstEffect(flag);

				// ｵｰﾗﾁｪｲﾝｴﾌｪｸﾄ制御
				showAuraEffect(flag);

				//  固有のｴﾌｪｸﾄ制御
				showSpecialEffect(flag);

				//  ﾊﾟｰﾃｨｸﾙ制御
				showParticleEffect(flag);

				// The shadow and effects follow only when the base showBody succeeds.
				return (true);
			}

			return (false);
		}

		/// <summary>
		/// ﾃﾞﾓｲﾍﾞﾝﾄで表示のときや
		/// 次のﾌﾚｰﾑに初期化したときにﾘｾｯﾄで実行する
		/// 全体の再初期化
		/// </summary>
		public virtual void OnDemoShowReset()
		{
			//正しく行く予定はあるが、ここで完了してたほうが良い気がするので初期化しちゃう
			//完了するまで待ったほうがいいかもしれないけど
			showBody(true);
			// Showing also resets movement to the forward direction.
			m_MoveReverse = false;
		}

		#region ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの処理

		/// <summary>
		/// ﾀﾞﾒｰｼﾞの処理種別
		/// </summary>
		private enum eDamageMotion
		{
			/// <summary>
			/// With None, getDamageMotionName returns the idle motion.
			/// </summary>
			None,		//未定義
			Forward,	//状態
			Back,		//状態
			Random,		//ﾗﾝﾀﾞﾑ
		}

		/// <summary>
		/// ﾀﾞﾒｰｼﾞの処理種別に対するﾓｰｼｮﾝの再生名
		/// </summary>
		/// <returns>再生ｱﾆﾒｰｼｮﾝ名</returns>
		private string getDamageMotionName(eDamageMotion motion)
		{
			// デフォルト
			switch (motion)
			{
				// Forward maps to "Damage2" and Back maps to "Damage".
				case eDamageMotion.Forward:
					return LABEL_MOTION_DAMAGE2;
				case eDamageMotion.Back:
					return LABEL_MOTION_DAMAGE;
				case eDamageMotion.Random:
					{
						// Random.value is in 0–1, so values below 0.5 give "Damage" and the rest
						// give "Damage2".
						float value = UnityEngine.Random.value;
						if (value < 0.5f)
						{
							return LABEL_MOTION_DAMAGE;
						}
						else
						{
							return LABEL_MOTION_DAMAGE2;
						}
					}
			}
			// Any other value, None included, plays IdleAdditive instead of a damage motion.
			return LABEL_MOTION_IDLE;
		}

		/// <summary>
		/// 被ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生ｲﾍﾞﾝﾄの共通処理
		/// </summary>
		/// <param name="Label">ラベル情報</param>
		private void OnDemoDamage_imp(string Label)
		{
			cMbBattleDemoCameraEventListener p_demo = Demo as cMbBattleDemoCameraEventListener;
			// Nothing happens unless Demo is the battle event listener and is not skipping.
			// Returning here also leaves any reserved hit effect in place.
			if (p_demo == null || p_demo.Skip)
			{
				return;
			}
			bool isHit = true;
			bool isCritical = false;
			bool isResist = false;
			bool isWall = false;
			// This initial value treats a missing BattleCalc as no interrupt. It is overwritten
			// in both the Intercept branch and the default branch.
			bool isReactionDamageMotion = (p_demo.BattleCalc == null || p_demo.BattleCalc.isInterruptExecute() == false) && (isResist == false);
			// Without a BattleCalc, the element stays the reserved one, which is None unless
			// OnReserveHitEffect has set it.
			Common.eElement element = m_ReserveHitEffectElement;

			if (p_demo.BattleCalc != null)
			{
				if (Label == "Intercept")
				{
					// Intercept uses the target-free hit and critical queries.
					isHit = p_demo.BattleCalc.isHitTarget();
					isCritical = p_demo.BattleCalc.isCriticalTarget();

					// ﾀﾞﾒｰｼﾞﾓｰｼｮﾝ再生は表示するｴﾌｪｸﾄに合わせて制御する

					// 割り込みの絶対命中ﾌﾗｸﾞもまだ
					// 外されない設計になっているので
					// 常時trueにする
					isReactionDamageMotion = true;
				}
				else if (Label == "AllOutAttack" || Label == "AllOutAttackLast")
				{
					// Hit is forced and critical is cleared. isReactionDamageMotion keeps its
					// initial interrupt check.
					isHit = true;
					isCritical = false;
				}
				else if (Label == "Pursuit")
				{
					// Pursuit uses the pursuit queries for this actor's index and keeps the
					// initial reaction check.
					isHit = p_demo.BattleCalc.isPursuitHit(IndexBattleMain);
					isCritical = p_demo.BattleCalc.isPursuitCritical(IndexBattleMain);
				}
				else
				{
					float resistRate = p_demo.BattleCalc.getResistElementRate(IndexBattleMain);
					float wallRate = p_demo.BattleCalc.getWallRate(IndexBattleMain);

					isHit = p_demo.BattleCalc.isHit(IndexBattleMain);
					isCritical = p_demo.BattleCalc.isCritical(IndexBattleMain);

					// Example: an element or wall rate of 0 counts as a full resist. The damage
					// motion and hit effect are then skipped and Block shows.
					isResist = (resistRate == 0.0f) || (wallRate == 0.0f);
					// A rate strictly between 0 and 1, such as 0.5, shows the Resist effect while
					// the damage motion still plays. A rate of 1 triggers neither.
					isWall = (resistRate > 0.0f && resistRate < 1.0f) || (wallRate > 0.0f && wallRate < 1.0f);

					isReactionDamageMotion = (p_demo.BattleCalc.isInterruptExecute() == false) && (isResist == false);
				}

				if (m_isReserveHitEffect)
				{
					//次のヒットエフェクトで表示する属性上書きしているならば。
					element = m_ReserveHitEffectElement;
				}
				else
				{
					// The element comes from BattleCalc only when no hit effect is reserved.
					element = p_demo.BattleCalc.getElement();
				}
			}

			// 命中
			if (isHit)
			{
				// 被ﾀﾞﾒｰｼﾞSE
				cSoundManager.GetInstance().PlaySE("se136", false);

				if (p_demo != null)
				{
					// ｶﾒﾗｰｼｪｲｸ発動
					p_demo.OnApplyCameraShakePublic();
				}


				// 被ﾀﾞﾒｰｼﾞﾓｰｼｮﾝ 再生
				if (isReactionDamageMotion)
				{
					// The motion comes from m_DamageMotion, which the calling OnDemoDamage variant
					// sets just before.
					Anim.Play(getDamageMotionName(m_DamageMotion));
				}

				// 被ﾀﾞﾒｰｼﾞｴﾌｪｸﾄ 再生
				if (p_demo.EnableHitEffect || m_isReserveHitEffect)
				{
					// The hit effect needs a playing reaction, plus either the demo's hit-effect
					// switch or a reserved effect.
					if (isReactionDamageMotion)
					{

						// 被ﾀﾞﾒｰｼﾞｴﾌｪｸﾄ表示
						DisplayHitEffect(element);
					}
				}

				// ﾚｼﾞｽﾄｴﾌｪｸﾄ 再生
				if (isResist)
				{
					// ﾚｼﾞｽﾄｴﾌｪｸﾄ表示
					DisplayBlockEffect();
				}

				// ﾚｼﾞｽﾄｴﾌｪｸﾄ 再生
				if (isWall)
				{
					// 軽減エフェクト表示
					DisplayResistEffect();
				}

				// ｸﾘﾃｨｶﾙ ﾌﾗｯｼｭ
				if (isCritical)
				{
					// Critical hits flash the generic UI for VALUE_FLASH_WAIT seconds before the
					// critical SE plays.
					p_demo.GenericUI.Flash(VALUE_FLASH_WAIT);

					// ｸﾘﾃｨｶﾙSE
					cSoundManager.GetInstance().PlaySE("se180", false);
				}
			}
			// ﾐｽ
			else
			{
				// After a miss, a running continuous damage loop plays the idle motion instead of
				// a damage motion.
				m_DamageMotion = eDamageMotion.None;
			}
			// The reservation is used up by every call that gets past the skip check, whether it
			// hits or misses.
			m_isReserveHitEffect = false;
		}

		/// <summary>
		/// 被ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生ｲﾍﾞﾝﾄ
		/// </summary>
		/// <param name="Label">ラベル情報</param>
		public virtual void OnDemoDamage(string Label)
		{
			// Back selects the "Damage" motion.
			m_DamageMotion = eDamageMotion.Back;
			OnDemoDamage_imp(Label);
		}

		/// <summary>
		/// 被ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生ｲﾍﾞﾝﾄ
		/// </summary>
		/// <param name="Label">ラベル情報</param>
		public virtual void OnDemoDamage2(string Label)
		{
			// Forward selects the "Damage2" motion.
			m_DamageMotion = eDamageMotion.Forward;
			OnDemoDamage_imp(Label);
		}

		/// <summary>
		/// 被ﾀﾞﾒｰｼﾞﾓｰｼｮﾝの再生ｲﾍﾞﾝﾄ
		/// </summary>
		/// <param name="Label">ラベル情報</param>
		public virtual void OnDemoDamageRandom(string Label)
		{
			// A new random choice is made each time the motion name is fetched.
			m_DamageMotion = eDamageMotion.Random;
			OnDemoDamage_imp(Label);
		}

		public void OnReserveHitEffect(Common.eElement element)
		{
			// The next OnDemoDamage call that gets past its skip check shows a hit effect of this
			// element, even if the demo's hit effect is off, and then clears this flag.
			m_isReserveHitEffect = true;
			m_ReserveHitEffectElement = element;
		}
		#endregion
		/// <summary>
		/// 死になったときに
		/// 元に戻さないと死亡時の場所にいるため
		/// 全員に元の位置に動かす指示を出す
		/// </summary>
		public virtual void OnDemoResetActorPositionAll()
		{
			if (ParentScene != null)
			{
				var scene = ParentScene as cSceneControllerBattleMain;
				// Uses the battle main scene to move every actor back to its position. Nothing
				// happens without a parent scene.
				scene.ResetActorPositionAll(true);
			}
		}
		public virtual void OnDemoMechanimReset()
		{
		}
		/// <summary>
		/// Mechanimを強制的に更新する
		/// </summary>
		public virtual void OnDemoMechanimForceReset()
		{
			// ｱﾆﾒｰｼｮﾝｽﾃｰﾄを再生ｽﾃｰﾄに設定
			Anim.Play("Idle");
		}

		public virtual void OnDemoMechanimStateReset()
		{
			// State 1 lasts only until the next FixedUpdate, which writes 0 back.
			SetMechanimStateId(1);
		}

		protected virtual void SetMechanimStateId(int stateId)
		{
			m_MechanimStateId = stateId;

			int hash = Animator.StringToHash("State");
			// The Animator's "State" integer always mirrors m_MechanimStateId after this call.
			Anim.SetInteger(hash, m_MechanimStateId);
		}

		/// <summary>
		/// 通常ﾓｰｼｮﾝの再生
		/// </summary>
		public virtual void OnDemoPlayIdle()
		{
			// Mecanimのｽﾃｰﾄを通常状態に変更する
			Anim.Play("Idle");
		}
		/// <summary>
		/// 任意のﾓｰｼｮﾝの再生
		/// ｱﾆﾒｰｼｮﾝ名に変更する
		/// </summary>
		public virtual void OnDemoPlay(string name)
		{
			// Plays the state by name on the default layer choice of Animator.Play.
			Anim.Play(name);
		}

		/// <summary>
		/// ﾃﾞﾓ中の一度だけ再生するｴﾌｪｸﾄ
		/// </summary>
		/// <param name="label"></param>
		public override void OnInstantiateCommonSettingParticle(string label)
		{
			// ﾃﾞﾓ中か
			if (this.Demo != null)
			{
				// ﾃﾞﾓを再生しているかつ
				// ﾊﾟｰﾃｨｸﾙを再生可能か
				if (this.Demo.IsPlaying && cSceneControllerBattleMain.EnableParticle)
				{
					// While a demo is attached but not playing, nothing is created. Particles made
					// during playback are added to the demo's list, and base handling is used only
					// when there is no demo.
					this.Demo.ParticleControllerList.Add(CommonSettings_InstantiateReservedParticle(label, base.gameObject));
				}
			}
			else
			{
				base.OnInstantiateCommonSettingParticle(label);
			}
		}
		public override void OnInstantiateReservedParticle(string label)
		{
			// ﾃﾞﾓ中か
			if (this.Demo != null)
			{
				// ﾃﾞﾓを再生しているか
				if (this.Demo.IsPlaying)
				{
					// Same routing as above, but without the battle particle switch.
					this.Demo.ParticleControllerList.Add(InstantiateReservedParticle(label));
				}
			}
			else
			{
				base.OnInstantiateReservedParticle(label);
			}
		}

		#region 武器関係の処理
		/// <summary>
		/// ﾕｰｻﾞｷｬﾗ武器ﾉｰﾄﾞ取得(左手)
		/// </summary>
		/// <returns>ｴﾌｪｸﾄﾉｰﾄﾞ</returns>
		public GameObject GetBukiNodeLeft()
		{
			// This key is one of the names collected in Awake. If it was not found, the method
			// returns null.
			if (m_Nodes.ContainsKey(LABEL_HAND_L_OBJECT))
			{
				return m_Nodes[LABEL_HAND_L_OBJECT];
			}
			return null;
		}

		/// <summary>
		/// ﾕｰｻﾞｷｬﾗ武器ﾉｰﾄﾞ取得(右手)
		/// </summary>
		/// <returns>ｴﾌｪｸﾄﾉｰﾄﾞ</returns>
		public GameObject GetBukiNodeRight()
		{
			if (m_Nodes.ContainsKey(LABEL_HAND_R_OBJECT))
			{
				return m_Nodes[LABEL_HAND_R_OBJECT];
			}
			return null;
		}

		/// <summary>
		/// ﾕｰｻﾞｷｬﾗに武器付ける(左手)
		/// </summary>
		/// <param name="weapon">武器</param>
		public void BindBukiLeft(aMbActorControllerCommonWeapon weapon)
		{
			// Only stores the reference; nothing is parented here.
			m_WeaponLeft = weapon;
		}

		/// <summary>
		/// ﾕｰｻﾞｷｬﾗに武器付ける(右手)
		/// </summary>
		/// <param name="weapon">武器</param>
		public void BindBukiRight(aMbActorControllerCommonWeapon weapon)
		{
			m_WeaponRight = weapon;
		}
		#endregion

		/// <summary>
		/// ﾕｰｻﾞｷｬﾗのｽｹｰﾙ再設定
		/// </summary>
		public void setScale(float scale)
		{
			// The stored Scale and the local scale get the same value, so GetScale returns it
			// unchanged afterwards.
			Scale = scale;

			// ﾕｰｻﾞｷｬﾗのｽｹｰﾙ
			base.gameObject.transform.localScale = new Vector3(scale, scale, scale);
		}

		/// <summary>
		/// 1on1battlmovieの時だけサムライの移動先を調整する
		/// </summary>
		public void SetExecuterOneOnOnePosition()
		{
			// The battle point is looked up on the actor's great-grandparent object.
			GameObject eteObject = base.gameObject.transform.parent.parent.parent.gameObject;
			if( eteObject == null ) {
				return;
			}
			cMbBattlePoint battlePoint = eteObject.GetComponent<cMbBattlePoint>();
			if( battlePoint == null ) {
				return;
			}
			// The battle point receives the actor's mean local scale.
			battlePoint.SetExecuterOneOnOnePosition( GetScale() );
			// Writes the field directly instead of using the property, so m_AttackDistance is not
			// recomputed here.
			m_AttackPosition = battlePoint.GetTargetNode("Enemy0/Samurai0").transform.position;
		}

		/// <summary>
		/// 対象ﾏｰｸの作成
		/// </summary>
		/// <returns> </returns>
		public GameObject createTarget(cAssetBundle target_ab)
		{
			// ｱﾀﾘ判定
			GameObject target = Instantiate(target_ab.Object) as GameObject;
			// This name is how getTargetMark finds the mark later.
			target.name = LABEL_TARGET_OBJECT;

			// 親子関係を登録
			CSTransform.SetParentNoChangeLocalTransform(target, base.gameObject, true);

			// ﾏｰｸが適正なｻｲｽﾞになるように調整しておく
			Vector3 scale = Vector3.one * 1.0f;
			// Resets the mark to unit local scale under the actor.
			target.transform.localScale = scale;

			// ﾃﾞﾌｫﾙﾄではﾏｰｸを非表示にする
			CSTransform.SetSafeActive(target, false);

			return (target);
		}

		/// <summary>
		/// 対象ﾏｰｸの取得
		/// </summary>
		/// <returns></returns>
		public GameObject getTargetMark()
		{
			// Searches direct children only, so a mark moved deeper in the hierarchy is not found.
			Transform mark = base.gameObject.transform.FindChild(LABEL_TARGET_OBJECT);
			if (mark == null)
			{
				return (null);
			}
			return (mark.gameObject);
		}

		/// <summary>
		/// 行動中ﾏｰｸの作成
		/// </summary>
		/// <returns> </returns>
		public GameObject createActiveMark(cAssetBundle target_ab)
		{
			// ｱﾀﾘ判定
			GameObject target = Instantiate(target_ab.Object) as GameObject;
			// This name is how getActiveMark finds the mark later.
			target.name = LABEL_ACTIVEMARK_OBJECT;

			// 親子関係を登録
			CSTransform.SetParentNoChangeLocalTransform(target, base.gameObject, true);

			// ﾏｰｸが適正なｻｲｽﾞになるように調整しておく
			Vector3 scale = Vector3.one * 1.0f;
			target.transform.localScale = scale;

			// ﾃﾞﾌｫﾙﾄではﾏｰｸを非表示にする
			CSTransform.SetSafeActive(target, false);

			// The mark is returned inactive; callers must activate it to show it.
			return (target);
		}

		/// <summary>
		/// 行動中ﾏｰｸの取得
		/// </summary>
		/// <returns></returns>
		public GameObject getActiveMark()
		{
			Transform mark = base.gameObject.transform.FindChild(LABEL_ACTIVEMARK_OBJECT);
			if (mark == null)
			{
				return (null);
			}
			return (mark.gameObject);
		}

	/// <summary>
	/// 被ﾀﾞﾒｰｼﾞのｴﾌｪｸﾄの制御
	/// </summary>
	/// <param name="element"></param>
	protected void DisplayHitEffect(Common.eElement element)
	{
		// Each element picks its own hit particle under HitRoot. Unlisted values fall back to the
		// no-element particle.
		switch (element)
		{
			case Common.eElement.None:
				// 無属性
				this.DisplayOneShotEffect("BE_Hit00", HitRoot.transform);
				break;
			case Common.eElement.Fire:
				// 火
				this.DisplayOneShotEffect("BE_Hit01", HitRoot.transform);
				break;
			case Common.eElement.Water:
				// 水
				this.DisplayOneShotEffect("BE_Hit02", HitRoot.transform);
				break;
			case Common.eElement.Thunder:
				// 雷
				this.DisplayOneShotEffect("BE_Hit04", HitRoot.transform);
				break;
			case Common.eElement.Wind:
				// 風
				this.DisplayOneShotEffect("BE_Hit03", HitRoot.transform);
				break;
			case Common.eElement.Light:
				// 光
				this.DisplayOneShotEffect("BE_Hit05", HitRoot.transform);
				break;
			case Common.eElement.Dark:
				// 闇
				this.DisplayOneShotEffect("BE_Hit06", HitRoot.transform);
				break;
			default:
				// 無属性
				this.DisplayOneShotEffect("BE_Hit00", HitRoot.transform);
				break;
		}
	}

	/// <summary>
	/// 被ﾀﾞﾒｰｼﾞのｴﾌｪｸﾄの制御
	/// </summary>
	private void DisplayBlockEffect()
	{
		// ﾚｼﾞｽﾄｴﾌｪｸﾄ
		this.DisplayOneShotEffect("Block", HitRoot.transform);
	}


	/// <summary>
	/// 防御ﾀﾞﾒｰｼﾞのｴﾌｪｸﾄの制御
	/// </summary>
	private void DisplayResistEffect()
	{
		// ﾚｼﾞｽﾄｴﾌｪｸﾄ
		this.DisplayOneShotEffect("Resist", HitRoot.transform);
	}


	#region	業魔の杭
	public cMbActorKusariJoint searchKusariJoint()
	{
		// Once a joint is cached, the search does not run again. If none was found, the next call
		// searches again.
		if (m_KusariJoint != null)
		{
			return (m_KusariJoint);
		}
		cMbActorKusariJoint joint = null;
		cUtility.GameObjectRecursiveProcessFromParent(this.gameObject, (obj) =>
		{
			var jointBuf = obj.GetComponent<cMbActorKusariJoint>();
			if (jointBuf != null)
			{
				// Every joint found overwrites the previous one, so the last one visited wins.
				joint = jointBuf;
			}
		});
		m_KusariJoint = joint;
		return (joint);
	}

	public void setupKusariJoint()
	{
		cMbActorKusariJoint joint = this.searchKusariJoint();
		if (joint != null)
		{
			cUtility.GameObjectRecursiveProcessFromParent(this.gameObject, (obj) =>
			{
				var coll = obj.GetComponent<cMbActorKusariCollider>();
				if (coll != null)
				{
					// Each collider found under the actor is added to the joint's list on every
					// call.
					joint.Collider.Add(coll);
				}
			});
		}
	}
	#endregion

	/// <summary>
	/// PlayDemoの割り込み
	/// </summary>
	protected void OnInterruptDemo(string demoName, eInterruptBattleDemoPlayMode mode)
	{
		cSceneControllerBattleMain scene = ParentScene as cSceneControllerBattleMain;
		// Assumes the parent scene is the battle main scene.
		scene.InterruptDemoPlay(demoName, mode);
	}

	/// <summary>
	/// PlayDemoの割り込み
	/// フィニッシュ終了ﾃﾞﾓ
	/// </summary>
	public void OnInterruptReturnDemo()
	{
		// With no return demo name set, nothing is interrupted.
		if (ReturnDemoName == null || ReturnDemoName == string.Empty)
		{
			return;
		}
		// The return demo is played in Reverse mode.
		OnInterruptDemo(ReturnDemoName, eInterruptBattleDemoPlayMode.Reverse);
	}

	public void OnEnableAutoBone()
	{
		if (m_AutoBoneManager != null)
		{
			// Does nothing when Start found no auto-bone manager.
			m_AutoBoneManager.Stop = false;
		}
	}

	public void OnDisableAutoBone()
	{
		if (m_AutoBoneManager != null)
		{
			m_AutoBoneManager.Stop = true;
		}
	}

	/// <summary>
	/// KCのｶｯﾄｲﾝでの描画範囲に影響するｶﾒﾗﾊﾟﾗﾒｰﾀを取得
	/// </summary>
	public Transform SearchKunoichiCutInCameraParameter(int cameraNumber)
	{
		// Example: camera 2 looks for a child named "KunoichiCutInCameraParameter2".
		string parameterName = "KunoichiCutInCameraParameter" + cameraNumber.ToString();
		// Only active children are searched, the actor's own transform included, and the first
		// name match is returned.
		Transform[] childs = GetComponentsInChildren<Transform>();
		foreach (Transform child in childs)
		{
			if (child.name == parameterName)
			{
				return (child);
			}
		}
		return (null);
	}

	/// <summary>中心ﾉｰﾄﾞ取得</summary>
	public GameObject getCenterNode()
	{
		return gameObject;
	}

	/// <summary>選択中マークの表示位置ﾉｰﾄﾞ取得</summary>
	public GameObject getSelectMarkNode()
	{
		// Until createSelectMarkNode runs, the actor root is used as the mark position.
		if (m_Nodes.ContainsKey(LABEL_SELECT_MARK_OBJECT))
		{
			return m_Nodes[LABEL_SELECT_MARK_OBJECT];
		}
		return gameObject;
	}

	/// <summary>選択中マークの表示位置ﾉｰﾄﾞを作成</summary>
	public void createSelectMarkNode()
	{
		GameObject node = new GameObject(LABEL_SELECT_MARK_OBJECT);
		// 親子関係を登録
		CSTransform.SetParentAndResetTransform(node, this.gameObject, true);
		// The height is divided by Scale so the node sits about 1 unit up in world space when the
		// local scale matches Scale. Example: Scale 2 gives local 0.5, which is 1 in world space.
		node.transform.localPosition = new Vector3(0, 1f / Scale, 0);
		// Stored in m_Nodes, so getSelectMarkNode returns it from now on.
		m_Nodes[LABEL_SELECT_MARK_OBJECT] = node;
	}

	/// <summary>
	/// ﾊﾞﾄﾙ開始時のﾘｾｯﾄ
	/// </summary>
	public void BattleInit()
	{
		// Restores the height and origin, then removes the stun and swoon effects.
		ResetLocalPosition();
		SetDownEffect(false);
		SetStunEffect(false);
		m_Getaway = false;
	}

	/// <summary>ﾘﾌﾚｸﾀｰの効果のﾀﾞﾒｰｼﾞを再生する</summary>
	public void playReflectDamage(Common.eElement element)
	{
		// Always uses the Back motion and skips the BattleCalc checks used for demo damage.
		Anim.Play(getDamageMotionName(eDamageMotion.Back));
		DisplayHitEffect(element);
		cSoundManager.GetInstance().PlaySE("se136", false);
	}

	public void createWeapon(UnityEngine.Object ab_object, Common.cWeaponData weapon_data, aSceneController scene, eLayer layer)
	{
		cResourceManager rm = cResourceManager.GetInstance();

		string actor_controller = weapon_data.ActorController;

		// Each hand that can take the weapon gets its own instance of the same prefab, created
		// with the weapon's controller name.
		if( weapon_data.isAttachableLeft() ) {
			aMbActorControllerCommonWeapon left_weapon = (aMbActorControllerCommonWeapon)rm.InstantiatePrefabActor(ab_object, cResourceManager.eActorScene.Battle, null, actor_controller, scene, layer);
			left_weapon.AttachToLeft( this );

			// The initial visibility for each hand comes from the weapon data.
			if( weapon_data.isShowableLeftInit() ) {
				OnDemoShowWeaponL();
			} else {
				OnDemoHideWeaponL();
			}
		}
		if( weapon_data.isAttachableRight() ) {
			aMbActorControllerCommonWeapon right_weapon = (aMbActorControllerCommonWeapon)rm.InstantiatePrefabActor(ab_object, cResourceManager.eActorScene.Battle, null, actor_controller, scene, layer);
			right_weapon.AttachToRight( this );

			if( weapon_data.isShowableRightInit() ) {
				OnDemoShowWeaponR();
			} else {
				OnDemoHideWeaponR();
			}
		}


		// Runs after both hands are set up, whether or not either hand got a weapon.
		OnShowWeaponHiddenItemAll(false);


		cMbControlActorAppearance ctrl = gameObject.GetComponent<cMbControlActorAppearance>();
		if (ctrl != null)
		{
			// The appearance controller re-initialises after the weapons are attached, if the
			// actor has one.
			ctrl.requestReInit();
		}
	}

	public enum eAttachTo
	{
		/// <summary>
		/// Left hand is 0 and right hand is 1.
		/// </summary>
		LeftHand=0,
		RightHand=1,
	}

	}
}

/*
 * Turns a head bone toward a target object after animation has posed it. Awake finds the bone by
 * name. Each LateUpdate decides whether the head may move, then builds a target local rotation
 * clamped to m_AngleLimit, or takes the animated pose when it may not move. It then eases from the
 * rotation stored last frame toward that target and stores the result for the next frame. The slow
 * speeds apply while tracking a target, and the fast speeds apply while returning to the animated
 * pose.
 */
using UnityEngine;
using Samurai.App;

namespace Samurai.App
{
/**
 * @日本語
 * @ingroup group_samuraiapp_mb
 * @brief 視線を向ける動作をするコンポーネントです
 * @details 
		-# @aMb を継承しています。
 */
[AddComponentMenu("Samurai/Actor/NeckLookAt")]
public class cMbNeckLookat : aMb
{
	//
	// フィールド
	//
	//	首の骨
	private GameObject m_Neck;
	//	目標の敵
	[SerializeField]
	private GameObject m_Target;

	//	視線角度限界(度) @sa RadianLimit
	[SerializeField]
	private float m_AngleLimit = 45.0f;
	//	首を動かす速度(度/f) 徐 @sa SpeedSlowMax @sa SpeedSlowMin
	[SerializeField]
	private float m_SlowMaxDPF = 9.0f;
	[SerializeField]
	private float m_SlowMinDPF = 0.243f;

	//	首を動かす速度(度/f) 急 @sa SpeedFastMax @sa SpeedFastMin
	[SerializeField]
	private float m_FastMaxDPF = 18.0f;
	[SerializeField]
	private float m_FastMinDPF = 0.375f;

	//	視線を向けるかどうか
	[SerializeField]
	private bool m_EnabledLookat = true;

	//	1フレーム前の首の向き
	private Quaternion m_QuatNow;
	//	目標の向き
	private Quaternion m_QuatTarget;

	//	首を動かしてよいかどうか
	private bool m_NeckMovable;

	//
	// プロパティ
	//
	/**
	 *	視線を向けるかどうか
	 */
	public bool EnabledLookat{
		set{ m_EnabledLookat = value; }
		get{ return m_EnabledLookat; }
	}
	//	視線角度限界(ラジアン)
	private float RadianLimit{ get{ return Mathf.PI / 180.0f * m_AngleLimit; } }
	//	遅い場合
	private float SpeedSlowMax{ get{ return Mathf.PI / 180.0f * m_SlowMaxDPF; } }
	/// <summary>
	/// Degree settings are converted to radians so they compare directly with the angles returned
	/// by Mathf.Acos.
	/// </summary>
	private float SpeedSlowMin{ get{ return Mathf.PI / 180.0f * m_SlowMinDPF; } }

	//	早い場合
	private float SpeedFastMax{ get{ return Mathf.PI / 180.0f * m_FastMaxDPF; } }
	private float SpeedFastMin{ get{ return Mathf.PI / 180.0f * m_FastMinDPF; } }

	//
	// メソッド
	//
	/**
	 *	初期化 首の骨を検索する
	 */
	public override void Awake()
	{
		//	検索
		m_Neck = SearchObjectFromName("Bip001 Head");
	}

	/**
	 *	毎フレーム更新 Update()系で更新するといつの間にか動かなくなってしまうのでLateUpdate()を使って下さい
	 */
	public void LateUpdate()
	{
		//	首の骨がある
		if ( m_Neck != null)
		{
			//	首を動かせるかどうか
			m_NeckMovable = checkNeckMovable();

			//	誰か標的にされているかつ、首が動かせる
			if (m_Target != null && m_NeckMovable)
			{
				//	誰か標的にされている
				calcQuatTarget();
			}
			else
			{
				//	誰も標的にされていない
				m_QuatTarget = m_Neck.transform.localRotation;
			}

			//	現在の向きを 目的の向きに近づける
			moveNeck();

			//	現在の向きを記録
			m_QuatNow = m_Neck.transform.localRotation;
		}
	}

	/**
	 *	見る対象を明示
	 */
	public void setTarget(GameObject target)
	{
		m_Target = target;
	}

	/**
	 *	LookAtで目標ゲームオブジェクトの向きから骨の向きを計算
	 */
	private void calcQuatTarget()
	{
		//	対象への向きのクオータニオン
		var quat = Quaternion.LookRotation(m_Target.transform.position - m_Neck.transform.position);
		// The bone's world rotation is set here only so its local rotation can be read back.
		// moveNeck writes the bone again later in the same frame.
		Vector3 euler = quat.eulerAngles;

		//	骨の軸の向きに合わせて補正する
		m_Neck.transform.rotation = Quaternion.Euler(euler) * Quaternion.Euler(new Vector3(0, -90, -90));

		//	首の現時点での向きの前ベクトルを取り出す
		var forward = m_Neck.transform.localRotation * Vector3.forward;

		//	forward が Vector3.forward の角度を求める
		var dot = Vector3.Dot(forward, Vector3.forward);
		// Angle between the bone's local forward and its parent's forward, e.g. about 90° when the
		// head faces fully sideways.
		var rad = Mathf.Acos(dot);

		//	角度制限を超えた際は角度と単位ベクトルから新たなクオターニオンを生成する
		if (rad >= RadianLimit)
		{
			// Slerping from identity by limit/rad scales the turn back onto the limit. E.g. a 45°
			// limit and a 90° turn give t = 0.5, which is a 45° turn.
			m_QuatTarget = Quaternion.Slerp( Quaternion.Euler(Vector3.zero), m_Neck.transform.localRotation, RadianLimit / rad );
		}
		else
		{
			//	目的に対しそのままのクオターニオン
			m_QuatTarget = m_Neck.transform.localRotation;
		}
	}

	/**
	 *	現在の向きを 目的の向きに近づける
	 */
	private void moveNeck()
	{
		//	視線対象を向かない
		if ( !m_EnabledLookat ){ m_Neck.transform.localRotation = m_QuatTarget; return; }

		//	首を動かすときの角度の早い遅い係数
		var maxSpeed = !m_NeckMovable ? SpeedFastMax : SpeedSlowMax;
		// The fast speeds apply when the head may not move, so it returns quickly to the animated
		// pose.
		var minSpeed = !m_NeckMovable ? SpeedFastMin : SpeedSlowMin;

		//	今の向きと目的の向きから角度を求める
		var dot = Vector3.Dot(m_QuatTarget * Vector3.forward, m_QuatNow * Vector3.forward);
		// The speed grows with the remaining angle and is clamped between the min and max speeds.
		// With the slow defaults and a 45° limit, 22.5° remaining gives 4.5°. The slerp fraction
		// is then speed × deltaFrame / rad, which is 0.2 here for a deltaFrame of 1.
		var rad = Mathf.Acos ( dot );

		//	角度に沿った適正な速度を求める
		var speed = Mathf.Min ( Mathf.Max(maxSpeed * rad / RadianLimit, minSpeed), maxSpeed);

		//	まだ動くとき
		if (rad >= speed)
		{
			//	補間する
			m_Neck.transform.localRotation = Quaternion.Slerp ( m_QuatNow, m_QuatTarget, speed * Time.deltaFrame / rad );
		}
		//	目的に達しているとき
		else
		{
			//	目的に対しそのままのクオターニオン
			m_Neck.transform.localRotation = m_QuatTarget;
		}
	}

	/**
	 *	首が動かしていいかどうか 視線を向けるかどうかを考慮
	 * @return 首が動かしていいならtrue
	 */
	private bool checkNeckMovable()
	{
		//	視線を向けないならばガン無視
		if ( !m_EnabledLookat ){ return false; }

		//	Animatorがなければ常に動かしてよい
		var animator = gameObject.GetComponent<Animator>();
		// With no Animator the head is always free. Otherwise some layer must be in Idle and some
		// layer must be in IdleAdditive at the same time.
		if (animator == null){ return true; }

		bool isIdle = false;
		bool isIdleAdditive = false;

		//	すべてのAnimationを照合して、それらが首振ってよい状態にあるかどうかを確認
		for ( int i = 0; i < animator.layerCount; ++ i )
		{
			//	ステートの取得
			var state = animator.GetCurrentAnimatorStateInfo(i);

			//	待機状態ならば頭を動かしても良い
			if (state.IsName("Idle")){ isIdle = true; }

			//	待機だと認めているアニメーション
			if (state.IsName("IdleAdditive")){ isIdleAdditive = true; }
		}

		//	待機だと認められているならば真
		return isIdle && isIdleAdditive;
	}

}
}

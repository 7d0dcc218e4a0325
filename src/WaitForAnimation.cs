using UnityEngine;

/// <summary>
/// Animation이 끝날 때까지 기다립니다.
/// 
/// 주의:
/// Coroutine 서브루틴으로 사용해야 합니다.
/// 
/// 사용예:
/// yield return new WaitForAnimation( cMbDeriverTimeAnimation.animation, 0 );
/// </summary>
public class WaitForAnimation : CustomYieldInstruction {

	//애니메이터
	private Animator m_animator;
	/// <summary>
	/// Hash of the state that was playing when the wait began; a change of state also ends the
	/// wait.
	/// </summary>
	private int m_lastStateHash;

	//몇 번째 레이어의 애니메이션 정보(fullPathHash) 를 얻을지
	//거의 대부분은 0 이다.
	private int m_layerNo ;

	
	/// <summary>
	/// 애니메이션이 끝날 때까지 대기합니다.
	/// </summary>
	public WaitForAnimation(Animator animator, int layerNo)
	{
		// The state is sampled at construction, so build this right after the animation has been
		// started.
		Init(animator, layerNo , animator.GetCurrentAnimatorStateInfo(layerNo).fullPathHash );
	}

	private void Init(Animator animator, int layerNo , int hash)
	{
		m_layerNo =layerNo;
		m_animator = animator;
		m_lastStateHash = hash;
	}
	
	public override bool keepWaiting {
		get {
			var st = m_animator.GetCurrentAnimatorStateInfo( m_layerNo );
			// Keeps waiting only while the same state is still in its first pass; looping states
			// end at normalizedTime 1.
			return st.fullPathHash==m_lastStateHash && st.normalizedTime<1.0f;
		}
	}
}

using System.Collections;
using Samurai.Sound;
using UnityEngine;


public class cTitleEffectController : Samurai.aMb
{
    [Tooltip("スキップ制御対象のAnimatorリスト")]
    [SerializeField] private Animator[] animatorTarget;

    [SerializeField]
    [Tooltip("スキップ制御対象のパーティクルリスト")]
    private ParticleSystem[] particleTarget;

    [Tooltip("スキップ後に動くアニメーターの制御対象リスト")]
    [SerializeField] private Animator[] animatorSkipedTarget;
	
    [SerializeField]
    [Tooltip("デモで使用するサウンドキューシートを記述します")]
    private string soundCueSheet;

    [Tooltip("キューネーム")]
    [SerializeField] private string queName;

    [SerializeField]
    [Tooltip("タイトルSE開始までの待機時間")]
    private float sePlayWaitForSeconds;

    
    private cSoundManager m_Sm;

	private bool isSkip        = false;
    private bool isSkipWait    = false;

    [Tooltip("演出スキップしてからタイトルタップで次へ進める時間")]
    [SerializeField] private float skipWaitTime = 1f;


    private IEnumerator Start()
    {
		m_Sm = cSoundManager.GetInstance();
		yield return StartCoroutine(m_Sm.LoadCueSheet(soundCueSheet, false));	
    }

    public void Destroy()
    {
		m_Sm.ReleaseCueSheetImmediate(soundCueSheet);
    }

    public void EffectSkip()
    {
        if( isSkip )
        { 
            return;
        }

        for( int i = 0; i < animatorTarget.Length; ++i )
        {
            animatorTarget[i].SetBool(
                "Skip",
                true );
        }

        StartCoroutine( NextSkipedAnimator() );   
            
        isSkip      = true;

        StartCoroutine( WaitSkip() );
    }

    /// <summary>
    /// 指定したSEを再生しますが、スキップ時は再生しません.
    /// </summary>
    private void PlaySE(string cueName)
    {
        if (isSkip) return;
        m_Sm.PlaySE(cueName, false);
    }

	public bool IsAnimation()
    {
        if( isSkip == true && isSkipWait == false )
        {
            // スキップ待ち.
            return true;
        }
        
        for( int i = 0; i < particleTarget.Length; ++i )
        {
            //  パーティクルアニメーション中か.
            if( particleTarget[i].gameObject.activeSelf == true
            &&  particleTarget[i].isStopped == false )
            { 
                return true;
            }
        }

        for( int i = 0; i < animatorTarget.Length; ++i )
        {
            AnimatorStateInfo stateInfo = animatorTarget[i].GetCurrentAnimatorStateInfo(0);
            //  アニメーション中か.
            if( stateInfo.normalizedTime < 1f && !stateInfo.IsName("Skip") )
            { 
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// スキップ時間分待機する.
    /// </summary>
    private IEnumerator WaitSkip()
    {
        yield return new WaitForSeconds(skipWaitTime);
        isSkipWait = true;
    }

    /// <summary>
    /// スキップ後に動くアニメーターをスキップ状態へ変更する.
    /// </summary>
    private IEnumerator NextSkipedAnimator()
    {
        yield return null;
        yield return null;
        for( int i = 0; i < animatorSkipedTarget.Length; ++i )
        {
            animatorSkipedTarget[i].SetBool(
                "Skip",
                true );
        }

        for( int i = 0; i < particleTarget.Length; ++i )
        { 
            particleTarget[i].gameObject.SetActive(
                false);
        }
    }

}

/*
 * Caches this object's Animator in Start and forwards the end, pause and play callbacks to the
 * shared GalnovoDemoCommonProcessing, passing that Animator to Pause and Play. A missing Animator
 * is only logged, so those calls then receive null.
 */
using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Galnovo.Demo.Common;
using Debug = Samurai.Debug;
  
public class CutAnimationProcessing : aMb
{
    [SerializeField, Tooltip("共通スクリプト参照")]
    GalnovoDemoCommonProcessing commonProc;
    
    Animator myAnimator;
  
    void Start()
    {
        myAnimator = gameObject.GetComponent<Animator>();
        if( myAnimator == null)
        {
          Debug.LogError("Animatorが非アクティブになっています");
        }
    }
  
    void AnimationEnd()
    {
      commonProc.AnimationEnd();
    }
    
    void Pause()
    {
      commonProc.Pause (myAnimator);
    }
    
    void Play()
    {
      commonProc.Play (myAnimator);
    }
    
}

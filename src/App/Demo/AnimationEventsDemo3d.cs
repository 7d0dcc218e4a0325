/*
 * Forwards parameterless calls to a cAutoBoneManager found under this object, to pause, resume,
 * reset, enable or disable it, and keeps an isPlaying flag that startAnimationclip and
 * finishAnimationclip switch on and off. The manager is looked up once in Start, so each
 * forwarding method does nothing before Start has run or when no such component exists.
 */
using System;

namespace Samurai.App.Demo
{
    /// <summary>
    /// AnimationEvents用のだみースクリプト
    /// </summary>
    public class AnimationEventsDemo3d : UnityEngine.MonoBehaviour
    {
		private cAutoBoneManager boneManager;
		
		[UnityEngine.HideInInspector]
        public Boolean isPlaying = false;

        public void startAnimationclip()
        {
            isPlaying = true;
        }

        public void finishAnimationclip()
        {
            isPlaying = false;
        }
        public void Pause()
        {
            if (boneManager == null) return;
            boneManager.Stop = true;
        }

        public void Resume()
        {
            if (boneManager == null) return;
            boneManager.Stop = false;
        }

        public void Reset()
        {
            if (boneManager == null) return;
            boneManager.Reset();
        }
        
        public void Enable()
        {
            if (boneManager == null) return;
            boneManager.enabled = true;
        }
        
        public void disable()
        {
            if (boneManager == null) return;
            boneManager.enabled = false;
        }
        
        private void Start()
        {
            // Searches this object and its children, and may return null, which each forwarding
            // method checks before use.
            boneManager = GetComponentInChildren<cAutoBoneManager>();
        }
        
        private void Update()
        {
        }
        
    }
}

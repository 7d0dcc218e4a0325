/*
 * Tracks a group of NGUI tweeners so callers can play, stop or snap them all and ask whether all
 * have finished. Each tweener is paired with a play flag: play sets it and the tweener's finish
 * callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.UI {
	public class cInOutTweenMonitor {
		private List<cTween> m_Tween = new List<cTween>();
		private GameObject m_obj;
		public cInOutTweenMonitor(GameObject obj) {
			m_obj = obj;
		}
		public GameObject gameObject { get { return m_obj; } }
		public void attach(UITweener tween) {
			m_Tween.Add(new cTween(tween));
		}
		public void setEnd() {
			foreach (var i in m_Tween) {
				i.tweener.enabled = true;
				i.tweener.Sample(1f, true);
				i.tweener.enabled = false;
			}
		}
		public void play( bool reset = true ) {
			foreach( var i in m_Tween ) {
				// Clearing first keeps repeated play calls from stacking callbacks.
				i.tweener.onFinished.Clear();
				i.tweener.AddOnFinished( new EventDelegate.Callback(i.OnFinished) );
				if( reset ) {
					i.tweener.ResetToBeginning();
				}
				i.tweener.Play( true );
				i.play = true;
			}
		}
		public void stop() {
			setEnd();
			foreach (var i in m_Tween) {
				i.play = false;
			}
		}
		public bool isFinished() {
			foreach(var i in m_Tween ) {
				// A disabled or missing tweener counts as finished, and an empty group is finished
				// at once.
				if(i==null||i.tweener == null|| i.tweener.enabled == false) {
					i.play = false;
				}
				if(i.play) {
					return false;
				}
			}
			return true;
		}
		private class cTween {
			public bool		play;
			public UITweener		tweener;
			public cTween(UITweener _tweener) {
				tweener =_tweener;
			}
			public void OnFinished() {
				play = false;
			}
		}
	}
}

/*
 * Plays a cutscene made of an ordered list of main sequences. load() must run to completion first:
 * it shows the loading indicator, finds and hides the skip buttons, collects the child Animators
 * and the enabled SubSequenceList components, and waits for each of those lists to load. exec()
 * then pins the skip button to the top right and walks the active sequences in order. Each step
 * either fires on the sub-lists and animators and waits out its time, or hands off to the 2D demo
 * and waits for it to finish. Releasing the skip button ends the walk one second later, and any 2D
 * demo still running is then skipped and the sound is stopped.
 */
using Samurai;
using Samurai.App.Generic;
using Samurai.Sound;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Demo
{
	public class MainSequenceList : MonoBehaviour
	{
		private const string SKIP_ROOT = "SkipRoot";

		private const string SKIP_BUTTON = "SkipButtonDemo3d";

		private const float skipFadeTime = 1f;

		/// <summary>
		/// Standby means the next release of the skip button starts the skip; None means the button
		/// is dimmed and the next release only wakes it up again.
		/// </summary>
		private MainSequenceList.eSkip SkipState;

		private UIPanel skipRoot;

		private cMbUIControlButton skipButtonDemo3d;

		private Demo3dSoundManager demo3dSoundManager;

		[SerializeField]
		public List<MainSequence> mainSequences;

		[SerializeField]
		public int currentSequenceIndex;

		[SerializeField]
		public int currentSequenceID = -1;

		[SerializeField]
		private Vector2 scrollPos = Vector2.zero;

		private IExecDemo2D demoScene;

		private SubSequenceList[] subSequenceLists;

		private List<SubSequenceList> subSequenceListEnable;

		private Animator[] animators;

		private AnimationEventsDemo3d[] animationevents;

		/// <summary>
		/// Fills demoScene, animators, subSequenceListEnable and demo3dSoundManager, which exec()
		/// and playSequence() use, so it has to finish before either of them runs.
		/// </summary>
		public IEnumerator load()
		{
			UnityEngine.Debug.Log("MainSequenceList.load");
			cSceneControllerGenericMain GenericUI = cGameManager.GetInstance().GenericUI;
			GenericUI.ShowLoading(true);
			// GetComponentsInChildren without an argument skips inactive objects, so the panel is
			// found only if it is active.
			this.skipRoot = Enumerable.FirstOrDefault<UIPanel>(base.GetComponentsInChildren<UIPanel>(), (UIPanel e) => e.name == MainSequenceList.SKIP_ROOT);
			if (this.skipRoot != null)
			{
				// The button is looked up only when the panel exists, so a non-null
				// skipButtonDemo3d means skipRoot is non-null too, which the skip branch in exec()
				// relies on.
				this.skipButtonDemo3d = Enumerable.FirstOrDefault<cMbUIControlButton>(base.GetComponentsInChildren<cMbUIControlButton>(), (cMbUIControlButton e) => e.name == MainSequenceList.SKIP_BUTTON);
				this.SkipState = MainSequenceList.eSkip.Standby;
				if (this.skipButtonDemo3d != null)
				{
					UISprite[] sprites = this.skipButtonDemo3d.GetComponentsInChildren<UISprite>();
					for (int i = 0; i < sprites.Length; i++)
					{
						UISprite sprite = sprites[i];
						sprite.enabled = false;
					}
				}
			}
			// This search includes inactive objects. Its sprites are hidden here and are never
			// shown again in this class.
			cMbUIControlButton skipButton = Enumerable.FirstOrDefault<cMbUIControlButton>(base.GetComponentsInChildren<cMbUIControlButton>(true), (cMbUIControlButton e) => e.name == "SkipButton");
			if (skipButton != null)
			{
				UISprite[] skipButtonSprites = skipButton.GetComponentsInChildren<UISprite>();
				for (int j = 0; j < skipButtonSprites.Length; j++)
				{
					UISprite sprite = skipButtonSprites[j];
					sprite.enabled = false;
				}
			}
			this.demo3dSoundManager = new Demo3dSoundManager();
			this.demoScene = base.GetComponent<IExecDemo2D>();
			this.animators = base.GetComponentsInChildren<Animator>();
			this.subSequenceLists = base.GetComponentsInChildren<SubSequenceList>();
			this.subSequenceListEnable = new List<SubSequenceList>();
			for (int k = 0; k < this.subSequenceLists.Length; k++)
			{
				if (this.subSequenceLists[k].enabled)
				{
					this.subSequenceListEnable.Add(this.subSequenceLists[k]);
				}
			}
			// Sub-lists load one after another, each finishing before the next one starts.
			List<SubSequenceList>.Enumerator enumerator = this.subSequenceListEnable.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SubSequenceList subSequenceList = enumerator.Current;
					yield return base.StartCoroutine(subSequenceList.load());
				}
			}
			finally
			{
				((IDisposable)enumerator)?.Dispose();
			}
			GenericUI.ShowLoading(false);
			yield break;
		}

		/// <summary>
		/// Three seconds after exec() starts, the button is dimmed to 40% alpha and SkipState drops
		/// to None.
		/// </summary>
		private IEnumerator SetSkipButtonDisable(cMbUIControlButton controlButton)
		{
			yield return new WaitForSeconds(3f);
			this.SkipState = MainSequenceList.eSkip.None;
			if (controlButton == null)
			{
				yield break;
			}
			UIButton button = controlButton.GetComponent<UIButton>();
			if (button == null)
			{
				yield break;
			}
			button.defaultColor = new Color(1f, 1f, 1f, 0.4f);
			button.hover = new Color(1f, 1f, 1f, 0.4f);
			button.pressed = new Color(1f, 1f, 1f, 0.4f);
		}

		/// <summary>
		/// Returns true only in Standby. Otherwise it moves back to Standby, restores full opacity
		/// and returns false, so a dimmed button needs two releases to skip. After that it never
		/// dims again.
		/// </summary>
		private bool IsSkipButtonEnable(cMbUIControlButton controlButton)
		{
			if (this.SkipState == MainSequenceList.eSkip.Standby)
			{
				return true;
			}
			this.SkipState = MainSequenceList.eSkip.Standby;
			UIButton button = controlButton.GetComponent<UIButton>();
			if (button == null)
			{
				return false;
			}
			button.defaultColor = new Color(1f, 1f, 1f, 1f);
			button.hover = new Color(1f, 1f, 1f, 1f);
			button.pressed = new Color(1f, 1f, 1f, 1f);
			return false;
		}

		private void SetSkipButton()
		{
			GameObject skipRootObject = GameObject.Find(MainSequenceList.SKIP_ROOT);
			if (skipRootObject == null)
			{
				return;
			}
			GameObject uiRootObject = GameObject.Find("UI Root");
			if (uiRootObject == null)
			{
				return;
			}
			if (this.skipButtonDemo3d == null)
			{
				return;
			}
			// The wrapper carries a UIAnchor tied to "UI Root", so it follows the top-right screen
			// corner. The button is placed at a fixed offset inside it.
			GameObject skipWrap = new GameObject();
			skipWrap.name = "SkipWrap";
			skipWrap.transform.parent = skipRootObject.transform;
			skipWrap.transform.localPosition = Vector3.zero;
			skipWrap.transform.localScale = Vector3.one;
			UIAnchor anchor = skipWrap.AddComponent<UIAnchor>();
			anchor.side = UIAnchor.Side.TopRight;
			anchor.container = uiRootObject;
			this.skipButtonDemo3d.transform.parent = skipWrap.transform;
			float x = -69f;
			float y = -70f;
			this.skipButtonDemo3d.transform.localPosition = new Vector3(x, y, 0f);
		}

		public IEnumerator exec()
		{
			UnityEngine.Debug.Log("MainSequenceList.exec");
			// The wait before and after moving the button lets the hierarchy settle before its
			// sprites are shown.
			yield return null;
			this.SetSkipButton();
			yield return null;
			if (this.skipButtonDemo3d != null)
			{
				UISprite[] sprites = this.skipButtonDemo3d.GetComponentsInChildren<UISprite>();
				for (int i = 0; i < sprites.Length; i++)
				{
					UISprite sprite = sprites[i];
					sprite.enabled = true;
				}
			}
			// This is started on the game manager rather than on this component.
			cGameManager.StartCoroutine(this.SetSkipButtonDisable(this.skipButtonDemo3d));
			int counter = 0;
			int mainSequenceNum = this.mainSequences.Count;
			MainSequence playingSequence = null;
			float restartTime = 0f;
			bool demo2DExecute = false;
			AnimationEventsDemo3d animatorMonitored = null;
			bool isDemo3dSkip = false;
			float skipEndTime = 0f;
			while (true)
			{
				// The skip check runs on every pass. Once the skip has started, the loop just
				// keeps playing until skipEndTime.
				if (this.skipButtonDemo3d != null)
				{
					if (isDemo3dSkip)
					{
						if (Time.time >= skipEndTime)
						{
							break;
						}
					}
					else if (this.skipButtonDemo3d.State == eBtnState.Release)
					{
						bool isEnableSkip = this.IsSkipButtonEnable(this.skipButtonDemo3d);
						if (isEnableSkip)
						{
							isDemo3dSkip = true;
							this.demo3dSoundManager.isDemo3dSkip = true;
							// This gives one second, matching skipFadeTime, for the skip panel's
							// "skip" animation before the loop breaks.
							skipEndTime = Time.time + 1f;
							this.skipRoot.GetComponent<Animator>().SetTrigger("skip");
							cSoundManager.GetInstance().StopBGM();
							cSoundManager.GetInstance().ResetSubVolume();
							cSoundManager.GetInstance().PlaySE(ePermanentlySE.se001_DefaultButton, false);
						}
					}
				}
				// This waits while the last plain sequence is still within its time.
				if (Time.time < restartTime)
				{
					yield return null;
				}
				else if (demo2DExecute)
				{
					// While a 2D demo runs, the loop waits for it, then for the monitored animator
					// if one was given. Clearing the flag without a yield lets the next sequence
					// start in the same frame.
					if (this.demoScene.isDemo2D)
					{
						yield return null;
					}
					else if (animatorMonitored != null)
					{
						if (animatorMonitored.isPlaying)
						{
							yield return null;
						}
						else
						{
							demo2DExecute = false;
						}
					}
					else
					{
						demo2DExecute = false;
					}
				}
				else
				{
					playingSequence = null;
					// This takes the first active sequence from counter onward that is not of type
					// inDemo2D. counter++ below moves the next search past it.
					for (int i = counter; i < mainSequenceNum; i++)
					{
						if (this.mainSequences[i].isActive && this.mainSequences[i].type != MainSequenceType.inDemo2D)
						{
							playingSequence = this.mainSequences[i];
							counter = i;
							break;
						}
					}
					// When no such sequence is left, the cutscene ends.
					if (!(playingSequence != null))
					{
						break;
					}
					if (playingSequence.type == MainSequenceType.Demo2DStart)
					{
						base.StartCoroutine(this.demoScene.demo2D(playingSequence.indexDemo2D));
						demo2DExecute = true;
						animatorMonitored = playingSequence.monitoredAnimator;
					}
					else
					{
						this.playSequence(playingSequence);
						// time is counted in frames. For example, 60 at FPS 30 gives 60 / 30 = 2
						// seconds before the next step.
						restartTime = Time.time + playingSequence.time / SequenceUtility.FPS;
					}
					counter++;
				}
			}
			// After a skip the 2D demo may still be running, so it is told to skip and the loop
			// waits until it has stopped.
			if (this.demoScene.isDemo2D)
			{
				this.demoScene.skipDemo2d();
				while (this.demoScene.isDemo2D)
				{
					yield return null;
				}
			}
			this.demo3dSoundManager.StopSound();
			Demo3dSoundManager.DeleteInstance();
			yield break;
		}

		/// <summary>
		/// The sound is updated, then every enabled sub-list is told the sequence id. Unless
		/// dontSetAnimatorParam is set, every collected Animator also gets cutID set to that id and
		/// the nextCut trigger.
		/// </summary>
		public void playSequence(MainSequence sequence)
		{
			UnityEngine.Debug.Log("MainSequenceList.playSequence:" + sequence.name);
			this.demo3dSoundManager.UpdateSound();
			using (List<SubSequenceList>.Enumerator enumerator = this.subSequenceListEnable.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SubSequenceList current = enumerator.Current;
					current.startSequence(sequence.id);
				}
			}
			if (sequence.dontSetAnimatorParam)
			{
				return;
			}
			Animator[] array = this.animators;
			for (int i = 0; i < array.Length; i++)
			{
				Animator animator = array[i];
				animator.SetInteger("cutID", sequence.id);
				animator.SetTrigger("nextCut");
			}
		}

		/// <summary>
		/// Plays the first sequence with a matching id. Nothing happens if there is no match or the
		/// match is inactive. The type is not checked here.
		/// </summary>
		public void playSequenceByID(int id)
		{
			MainSequence mainSequence = null;
			using (List<MainSequence>.Enumerator enumerator = this.mainSequences.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MainSequence current = enumerator.Current;
					if (current.id == id)
					{
						mainSequence = current;
						break;
					}
				}
			}
			if (mainSequence != null && mainSequence.isActive)
			{
				this.playSequence(mainSequence);
			}
		}

		private void Start()
		{
		}

		private enum eSkip
		{
			None,
			Standby
		}
	}
}

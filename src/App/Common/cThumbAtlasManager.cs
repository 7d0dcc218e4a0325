/*
 * Streams thumbnail atlases in and out as thumbs report entering or leaving their view collider.
 * Thumbs register with cThumbAtlasManager, which becomes their ThumbManager. Collider events and
 * requestLoad or requestRelease only set bit flags on the thumb; the execute coroutine reads those
 * flags once per frame and pools the thumb's loadAtlas or releaseAtlas coroutines. Released thumbs
 * are parked in a release list and are only actually released while the loaded count exceeds
 * MaxCount, so a thumb scrolled back into view can keep its atlas. finish stops the loop and waits
 * until every registered thumb has been released.
 */
using System;
using UnityEngine;
using System.Collections;
using Samurai;
using Samurai.UI;

namespace Samurai.App.Common {
	/// <summary>
	/// Owns the per-frame scheduler; execute must be running as a coroutine for any flag set on a
	/// registered thumb to take effect.
	/// </summary>
	public class cThumbAtlasManager {
		/// <summary>
		/// Every registered thumb, scanned in registration order each frame.
		/// </summary>
		ArrayList m_List = new ArrayList();
		/// <summary>
		/// Thumbs whose release was requested but deferred, oldest first; entries are released from
		/// the front only while m_Count exceeds MaxCount.
		/// </summary>
		ArrayList m_ReleaseList = new ArrayList();
		/// <summary>
		/// Soft cap on loaded atlases: more may be loaded within a pass, and the excess is trimmed
		/// at the start of the next pass only from m_ReleaseList.
		/// </summary>
		public int MaxCount = 20;
		bool m_Loop = false;
		bool m_Finish = false;
		/// <summary>
		/// Running count of atlas loads started minus releases started.
		/// </summary>
		int m_Count;

		/// <summary>
		/// Default per-frame budget for requestLoad(true) calls; execute resets LoadRequestCount to
		/// zero on every pass.
		/// </summary>
		public int m_LoadRequestLimit = 12;
		public int LoadRequestCount { get; set; }
		public int LoadRequestLimit { 
			get {
				return this.m_LoadRequestLimit;
			}
			set {
				this.m_LoadRequestLimit = value;
			}
		}
		
		// 個々に持つより、リストで管理したほうが安全。
		ArrayList m_execute_corList = new ArrayList();

		public cThumbAtlasManager() {}

		//---------------------------------------------------------------
		// メソッド
		//---------------------------------------------------------------
		public void add(
			iPrefabControllerCommonThumb thumb,
			Collider collider
		) {
			// A null thumb is skipped; otherwise the collider is handed to its view event and the
			// thumb is linked back to this manager so requestLoad can read the budget.
			if (thumb != null) {
				thumb.setCollider(collider);
				m_List.Add(thumb);
				thumb.ThumbManager = this;
			}
		}
		public void add(iPrefabControllerCommonThumb[] array,
			Collider collider) {
			// A null array adds nothing, and null entries inside it are skipped by the
			// single-thumb overload.
			if (array == null) {
				return;
			}
			foreach(iPrefabControllerCommonThumb thumb in array) {
				add(thumb, collider);
			}
		}
		/// <summary>
		/// Unlinks the thumb from both lists and detaches its collider; m_Count is not adjusted and
		/// no release coroutine is started here.
		/// </summary>
		public void remove(iPrefabControllerCommonThumb thumb) {
			thumb.setCollider(null);
			m_List.Remove(thumb);
			m_ReleaseList.Remove(thumb);
			thumb.ThumbManager = null;
		}
		//---------------------------------------------------------------
		// 透過的に状態をセットしたほうがよいとは思うが、
		// 面倒くさいのでこのクラスを使う際はこうします。
		//---------------------------------------------------------------
		void ThumbnailCoroutinePool(
			iPrefabControllerCommonThumb thumb,
			IEnumerator coroutine,
			ArrayList corList) {
			// Marks the thumb with State_RequestCoroutine before its coroutine is pooled into the
			// shared per-pass list.
			thumb.onState(iPrefabControllerCommonThumb.State_RequestCoroutine);
			cCoroutine.Pool(coroutine, corList, true);
		}
		/// <summary>
		/// Runs until finish clears m_Loop. Each pass waits one frame, trims deferred releases,
		/// then turns each thumb's request flags into pooled coroutines. It drives those coroutines
		/// to completion across frames before the next pass, so passes never overlap.
		/// </summary>
		public IEnumerator execute() {
			m_Loop = true;
			m_Finish = false;
			while (this.m_Loop) {
				yield return null;
				LoadRequestCount = 0; //このフレームで読み込んだ回数
				ArrayList corList = m_execute_corList;
				// The same list object is reused for every pass, so it must be emptied before new
				// coroutines are pooled.
				corList.Clear();

				//あらかじめ開放しておく
				while (m_Count > MaxCount && m_ReleaseList.Count > 0) {
					// Trims the oldest deferred releases first. Example: MaxCount 20, m_Count 22
					// and five parked thumbs: the first two are released and m_Count drops to 20,
					// leaving three parked. A null entry stops the trim for this pass.
					iPrefabControllerCommonThumb releaseThumb = (iPrefabControllerCommonThumb)m_ReleaseList[0];
					if (releaseThumb == null) {
						break;
					}
					m_Count --;
					m_ReleaseList.Remove(releaseThumb);
					this.ThumbnailCoroutinePool(releaseThumb, releaseThumb.releaseAtlas(), corList);
				}
				// Drives the release coroutines, yielding a frame whenever cCoroutine.Run reports
				// work remaining.
				while (cCoroutine.Run(corList, 50)) {
					yield return null;
				}

				// When several flags are set at once, force release wins over load and load wins
				// over release; each branch clears the flags it handled.
				foreach(iPrefabControllerCommonThumb thumb in m_List) {
					// Force release bypasses the deferral: the thumb leaves the release list and
					// is released immediately, and m_Count only falls if the thumb actually held
					// an atlas.
					if (thumb.checkState(iPrefabControllerCommonThumb.State_RequestForceRelease)) {
						thumb.offState(iPrefabControllerCommonThumb.State_RequestLoad);
						thumb.offState(iPrefabControllerCommonThumb.State_RequestForceRelease);
						thumb.offState(iPrefabControllerCommonThumb.State_RequestRelease);
						if (m_ReleaseList.Contains(thumb)) {
							m_ReleaseList.Remove(thumb);
						}
						if (thumb.checkState(iPrefabControllerCommonThumb.State_Exist)) {
							m_Count --;
						}
						this.ThumbnailCoroutinePool(thumb, thumb.releaseAtlas(), corList);
					} else if (thumb.checkState(iPrefabControllerCommonThumb.State_RequestLoad)) {
						// A load request for a thumb still parked in the release list just
						// un-parks it, because its atlas was never released. Only otherwise is a
						// new load pooled and counted.
						thumb.offState(iPrefabControllerCommonThumb.State_RequestLoad);
						thumb.offState(iPrefabControllerCommonThumb.State_RequestRelease);
						if (m_ReleaseList.Contains(thumb)) {
							m_ReleaseList.Remove(thumb);
						} else {
							this.ThumbnailCoroutinePool(thumb, thumb.loadAtlas(), corList);
							m_Count ++;
						}
					} else if (thumb.checkState(iPrefabControllerCommonThumb.State_RequestRelease)) {
						// Release is deferred: the thumb is parked and keeps its atlas until the
						// trim at the top of a later pass.
						thumb.offState(iPrefabControllerCommonThumb.State_RequestRelease);
						this.m_ReleaseList.Add(thumb);
					}
				}
				// Drives this pass's load and release coroutines before the next pass begins.
				while (cCoroutine.Run(corList, 20)) {
					yield return null;
				}
			}
			{
				// ループを抜けたら強制的に開放する。
				ArrayList corList = m_execute_corList;
				// After the loop ends, every registered thumb gets a release coroutine regardless
				// of its flags.
				corList.Clear();
				foreach (iPrefabControllerCommonThumb thumb in m_List) {
					this.ThumbnailCoroutinePool(thumb, thumb.releaseAtlas(), corList);
				}
				while (cCoroutine.Run(corList, 20)) {
					yield return null;
				}
			}
			m_ReleaseList.Clear();
			// Signals finish that the shutdown release has completed.
			this.m_Finish = true;
		}
		public IEnumerator finish() {
			// 動いてなかったら保証しない。
			if (!this.m_Loop) {
				// Returns at once when execute is not looping, so a manager that was never started
				// can be finished without waiting.
				yield break;
			}
			// Clearing m_Loop lets execute leave its loop at its next check; this coroutine then
			// waits frame by frame for m_Finish.
			m_Loop = false;
			while (this.m_Finish == false) {
				yield return null;
			}
		}
		public int ReleaseListCount {
			get {
				return m_ReleaseList.Count;
			}
		}
	}

	/// <summary>
	/// Base for a thumbnail controller that keeps bit-flag state read by cThumbAtlasManager;
	/// subclasses supply loadAtlas, releaseAtlas and the visual overrides.
	/// </summary>
	public class iPrefabControllerCommonThumb : aPrefabController {
		/// <summary>
		/// Flags are distinct powers of two, so any set can be combined with | and tested together.
		/// </summary>
		public const int State_Load = 1;
		public const int State_Release = 2;
		public const int State_Exist = 4;
		public const int State_Lock = 8;
		public const int State_RequestLoad = 16;
		public const int State_RequestRelease = 32;
		public const int State_RequestForceRelease = 64;
		public const int State_RequestCoroutine = 128;

		/// <summary>
		/// Set by cThumbAtlasManager.add and cleared by remove; while it is null, requestLoad skips
		/// the per-frame budget.
		/// </summary>
		public cThumbAtlasManager ThumbManager { get; set; }
		public bool fadeInUsed { get; set; }	// フェードをせずにすぐに絵柄を切り替える設定
		public bool loadAtlasNoWaitReference { get; set; }	// アトラスの参照チェックを行わないモード

		protected bool m_Unknown = false;
		
		/// <summary>
		/// Taken from the object's components in Awake; setCollider and Inside dereference it, so
		/// they must not be called before Awake.
		/// </summary>
		private cMbUIViewColliderEvent	m_ViewEvent;

		public iPrefabControllerCommonThumb(aSceneController parentScene)
		 : base(parentScene) {
			this.fadeInUsed = true;
			this.loadAtlasNoWaitReference = false;
		}
		
		//---------------------------------------------------------------
		// 状態チェック
		//---------------------------------------------------------------
		private int m_State = 0;
		private UIAtlas		m_Atlas	= null;
		/// <summary>
		/// Assigning keeps State_Exist in step with whether an atlas is held.
		/// </summary>
		public UIAtlas Atlas {
			get {
				return m_Atlas;
			}
			set {
				m_Atlas = value;
				if (m_Atlas != null) {
					this.onState(State_Exist);
				} else {
					this.offState(State_Exist);
				}
			}
		}

		
		public void onState(int flag) {
			m_State |= flag;
		}
		public void offState(int flag) {
			m_State &= ~flag;
		}
		/// <summary>
		/// True when any bit of flag is set, so checkState(State_Exist | State_Lock) holds when
		/// either bit is on.
		/// </summary>
		public bool checkState(int flag) {
			return (m_State & flag) == 0 ? false : true;
		}
		
		/// <summary>
		/// True when any flag is set; m_State only ever holds the flag bits.
		/// </summary>
		public bool checkState() {
			return (m_State > 0) ? true : false;
		}

		//---------------------------------------------------------------
		// 選択状態
		//---------------------------------------------------------------
		private bool m_Enabled = true;

		public bool isEnabled {
			get {
				return m_Enabled;
			}
		}

		/// <summary>
		/// Records the enabled state; with fade, it tints white when enabled and gray when disabled
		/// through the subclass's setFigureColor.
		/// </summary>
		public virtual void enableButton(bool flag, bool fade = true) {
			this.m_Enabled = flag;
			if(fade) {
				setFigureColor(flag ? Color.white : Color.gray);
			}
		}
		
		//---------------------------------------------------------------
		// タップの見た目を変える（継承先で）
		//---------------------------------------------------------------
		public virtual void setButtonMode(eBtnInputMode mode) {
		}

		//---------------------------------------------------------------
		// 色を変える（継承先で）
		//---------------------------------------------------------------
		public virtual void setFigureColor(Color color) {
		}

		//---------------------------------------------------------------
		// 見かけを消す（継承先で）
		//---------------------------------------------------------------
		public virtual void showFigure() {
		}
		public virtual void hideFigure() {
		}
		
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public override void Awake() {
			// Routes collider enter and exit into onEnter and onExit, which only raise request
			// flags for the manager to act on.
			m_ViewEvent = Object.GetComponent<cMbUIViewColliderEvent>();
			m_ViewEvent.onEnter = onEnter;
			m_ViewEvent.onExit = onExit;
			
			ShowInit();
		}
		public override void Start() {	}
		public override void Update() {}
		public override void OnDestroy() {
			// アトラスを持っているかロック中であれば開放処理を行う
			if (checkState(State_Exist | State_Lock)) {
				// The release runs as a coroutine on the game manager because this object is being
				// destroyed.
				cGameManager.StartCoroutine(releaseAtlas());
			}
		}
		
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public bool Inside {
			get {
				return m_ViewEvent.isInCollider;
			}
		}

		/// <summary>
		/// With limit set, refuses and returns false once this frame's LoadRequestCount reaches
		/// LoadRequestLimit, so callers retry in a later frame. Example: with the default limit of
		/// 12, the first 12 limited calls in one frame succeed and the 13th returns false. Every
		/// accepted call counts toward the budget, whether or not it was limited.
		/// </summary>
		public bool requestLoad(bool limit = false) {
			if (this.ThumbManager != null) {
				if (limit) {
					// 規定数以上のフレームで呼んでくるのであれば後ほど呼び直す。
					if (this.ThumbManager.LoadRequestCount >= this.ThumbManager.LoadRequestLimit) {
						return false;
					}
				}
				this.ThumbManager.LoadRequestCount++;
				onEnter();
				return true;
			} else {
				onEnter();
				return true;
			}
		}
		public void requestForceRelease() {
			onState(State_RequestForceRelease);
		}
		public void requestRelease() {
			onExit();
		}

		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public void setCollider(Collider col) {
			m_ViewEvent.ViewCollider = col;
		}
		
		/// <summary>
		/// Only raises State_RequestLoad once Awake has set m_ViewEvent; earlier calls do nothing.
		/// </summary>
		private void onEnter () {
			if(m_ViewEvent != null) {
				onState(State_RequestLoad);
			}
		}
		
		/// <summary>
		/// Only raises State_RequestRelease once Awake has set m_ViewEvent.
		/// </summary>
		private void onExit () {
			if(m_ViewEvent != null) {
				 onState(State_RequestRelease);
			}
		}
		//---------------------------------------------------------------
		// 仮想
		//---------------------------------------------------------------
		public virtual IEnumerator loadAtlas() {
			yield break;
		}
		public virtual IEnumerator releaseAtlas() {
			yield break;
		}
		public virtual void addTo(UIScrollView view, UIGrid grid) {
		}
		
		//---------------------------------------------------------------
		// 深度を移動する
		// パーティクルの並びを調整するのに利用。
		//---------------------------------------------------------------
		public void moveDepth(int offset) {
			// Shifts the depth of every UIWidget in this object's hierarchy by offset.
			moveDepth(Object.transform, offset);
		}
		/// <summary>
		/// Recurses into children before adjusting this transform's own widget. Example: offset 10
		/// turns depths 3 and 5 into 13 and 15 throughout the subtree; objects without a UIWidget
		/// are skipped.
		/// </summary>
		private void moveDepth(Transform parent, int offset) {
			for (int i = 0; i < parent.childCount; i++) {
				Transform child = parent.GetChild(i);
				if (child.gameObject != null) {
					this.moveDepth(child, offset);
				}
			}
			UIWidget widget = parent.gameObject.GetComponent<UIWidget>();
			if (widget != null) {
				widget.depth += offset;
			}
		}
		
		//---------------------------------------------------------------
		// チェックマーク表示
		//---------------------------------------------------------------
		public virtual void check(int no) {
		}
		public virtual int getCheckNo() {
			return 0;
		}
		
		//---------------------------------------------------------------
		// NEW表示
		//---------------------------------------------------------------
		public virtual void setNew(bool flag) {
		}
		
		//---------------------------------------------------------------
		// フィギュア縮小
		//---------------------------------------------------------------
		public virtual void setThumbScale(float xy) {
		}
		
		//---------------------------------------------------------------
		// ？？？
		//---------------------------------------------------------------
		public virtual void setUnknown(bool flag = false) {
			m_Unknown = flag;
		}
		
		public virtual bool Unknown {
			get {
				return m_Unknown;
			}
		}
		
		// 仮想
		public virtual bool Press {
			get { return false; }
		}
		
		public virtual bool Hold {
			get { return false; }
		}
		
		public virtual void ResetHold() {
		}
	}
}

/*
 * Fades a UI rect in and out. Show or Hide sets a request, then Update moves m_Progress between 0
 * and 1 at a rate set by m_ShowSec or m_HideSec, calling the subclass's apply after each step.
 * ShowForce and HideForce jump straight to the end value. Awake makes sure a UIRect exists and
 * seeds the progress from its alpha.
 */
using UnityEngine;

namespace Samurai.UI {

	public abstract class aMbUISimpleInOutBase : aMb
	{
		[SerializeField] protected float   m_ShowSec = 0.15f;
		[SerializeField] protected float   m_HideSec = 0.15f;

		protected UIRect m_Rect;
		/// <summary>
		/// -1 marks progress not yet taken from the rect's alpha.
		/// </summary>
		protected float  m_Progress = -1;

		protected bool m_ReqShow;
		protected bool m_ReqHide;
		protected bool m_ReqForce;

		protected abstract void apply();

		public float ShowSec
		{
			set { this.m_ShowSec = value; }
		}

		public float HideSec
		{
			set { this.m_HideSec = value; }
		}

		protected virtual void initialize()
		{
			if( this.m_Progress < 0 )
				this.m_Progress = this.m_Rect.alpha;
		}

		//=====================================================================
		// MonoBehaviour

		public override void Awake()
		{
			base.Awake();

			m_Rect = GetComponent<UIRect>();
			if( m_Rect == null )
			{
				// Without a UIRect, a 2 by 2 UIWidget is added, so m_Rect is set for everything
				// after Awake.
				UIWidget widget = gameObject.AddComponent<UIWidget>();
				widget.width    = 2;
				widget.height   = 2;
				m_Rect = widget;
			}

			initialize();
		}

		//=====================================================================
		// public

		public virtual bool IsPlaying
		{
			get
			{
				return ( m_ReqShow || m_ReqHide ) && isActiveAndEnabled;
			}
		}

		public virtual void ShowForce()
		{
			this.m_ReqShow  = false;
			this.m_ReqHide  = false;
			this.m_Progress = 1;

			if( m_Rect != null ) 
			{
				this.apply();
			}
			else
			{
				// Called before Awake has found the rect, the apply waits for the next Update.
				this.m_ReqForce = true;
			}
		}

		public virtual void HideForce()
		{
			this.m_ReqShow  = false;
			this.m_ReqHide  = false;
			this.m_Progress = 0;

			if( m_Rect != null ) 
			{
				this.apply();
			}
			else
			{
				this.m_ReqForce = true;
			}
		}

		public virtual void Show()
		{
			this.m_ReqShow = true;
			this.m_ReqHide = false;
		}

		public virtual void Hide()
		{
			this.m_ReqShow = false;
			this.m_ReqHide = true;
		}

		void Update()
		{
			if( m_ReqForce )
			{
				this.apply();
				m_ReqForce = false;
			}

			if( this.m_ReqShow )
			{
				var progressDelta = 1.0f;
				if( 0.0f < this.m_ShowSec )
				{
					// Unscaled time keeps fades running while the game is paused. Example:
					// m_ShowSec 0.15 with 0.016 s frames adds about 0.107 per frame and finishes
					// in ten frames; a zero or negative time finishes in one.
					progressDelta = 1.0f / this.m_ShowSec * Time.unscaledDeltaTime;
				}

				this.m_Progress += progressDelta;

				if( 1.0f <= this.m_Progress )
				{
					this.m_Progress   = 1;
					this.m_ReqShow = false;
				}
				
				this.apply();
			}
			else if( this.m_ReqHide )
			{
				var progressDelta = 1.0f;
				if( 0.0f < this.m_HideSec )
				{
					progressDelta = 1.0f / this.m_HideSec * Time.unscaledDeltaTime;
				}

				this.m_Progress -= progressDelta;
				
				if( 0 >= this.m_Progress )
				{
					this.m_Progress   = 0;
					this.m_ReqHide = false;
				}

				this.apply();
			}
		}
	}

} // Samurai.UI

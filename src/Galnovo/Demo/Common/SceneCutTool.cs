using System;
using Samurai;

namespace Galnovo.Demo.Common
{
	/// <summary>
	/// シーンカットの再生State
	/// </summary>
	public class cSceneState
	{
		
		/// <summary>
		/// Skip progress of a scene cut.
		/// </summary>
		public enum eSkip{
			None,
			Standby,
			Done
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <remarks>
		/// 呼ぶとシーンカットの終了フラグは IsEnd = false　になります。
		/// </remarks>
		/// <param name="skip">スキップ状態</param>
		public cSceneState(eSkip skip = eSkip.None)
		{
			IsEnd = false;
			Skip = skip;
		}
		/// <summary>
		/// 再生Index
		/// </summary>
		public int Current { get; set; }
		/// <summary>
		/// 再生オブジェクト
		/// </summary>
		public UnityEngine.GameObject Cut { get; set; }
		/// <summary>
		/// Animator
		/// </summary>
		public UnityEngine.Animator Animator { get; set; }
		/// <summary>
		/// 終了判定終了
		/// </summary>
		public Boolean IsEnd { get; set; }
		/// <summary>
		/// Convenience negation of IsEnd.
		/// </summary>
		public Boolean IsNotEnd { get { return !IsEnd; } }
		/// <summary>
		/// 再生速度
		/// </summary>
		public Single Speed { get { return Animator.speed; }set { Animator.speed = value; } }
		
		public eSkip Skip { get; set; }
		/// <summary>
		/// 汎用　再生メソッド
		/// </summary>
		/// <remarks>外部利用は非推奨。</remarks>
		public void Play()
		{
			Debug.Log(StringExtensions.GalnovoDemoStringExtensions.Yellow("Play"));
			this.Animator.speed = 1f;
		}
		
		public void PlayCurrentState() {
			Debug.Log((StringExtensions.GalnovoDemoStringExtensions.Green("NextState:") + this.Current.ToString()));
			// Fires the Animator trigger whose name is the decimal text of Current, e.g. Current 2
			// fires trigger "2".
			this.Animator.SetTrigger(this.Current.ToString());
			
			
		}
	}
	

	/// <summary>
	/// シーンカット用コンポーネント
	/// </summary>
	public class cSceneCut : aMb
	{
		/// <summary>
		/// AnimatorのIntのId
		/// </summary>
		[UnityEngine.Tooltip("AnimatorのParameter")]
		[UnityEngine.SerializeField]
		private Int32[] m_IdVariation;
		/// <summary>
		/// シーンカットオブジェクト
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject m_Cut;
		/// <summary>
		/// Animator
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.Animator m_Animator;
		/// <summary>
		/// シーンカットの現状態を取得。
		/// </summary>
		public Int32 Current { get; set; }
		/// <summary>
		/// AnimatorのIntのId
		/// </summary>
		public Int32[] IdVariation { get { return this.m_IdVariation; } }
		/// <summary>
		/// シーンカットオブジェクト
		/// </summary>
		public UnityEngine.GameObject Cut { get { return this.m_Cut; } }
		/// <summary>
		/// Animator
		/// </summary>
		public UnityEngine.Animator Animator { get { return this.m_Animator; } }

		
	}
}

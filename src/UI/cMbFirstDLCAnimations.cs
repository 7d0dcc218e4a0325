/*
 * Follows an Animator that moves through a set sequence of states, mapping its current layer-0
 * state back to a position in m_States. Positions past the end wrap around the tail that starts at
 * m_LoopBackState. Each frame, the wait flag value is written to the Animator as a bool parameter.
 */
using UnityEngine;
using System;

namespace Samurai.UI {
	/// <summary>
	/// 決められたアニメのみ遷移するのにとても特化したやつ
	/// </summary>
	[AddComponentMenu("Samurai/UI/FirstDLCAnimations")]

	[Serializable]
	public class cMbFirstDLCAnimations : aMb
	{
		public Animator m_Animator;

		/// <summary>
		/// 最初はここで待っているので、待機フラグを自動では制御しないモードのアニメーションだと待機する
		/// </summary>
		public string m_WaitFlag;

		/// <summary>
		/// 順に遷移するアニメステート配列
		/// </summary>
		public string[] m_States;

		/// <summary>
		/// ループ先のアニメステート名
		/// </summary>
		public string m_LoopBackState;





		int[]			m_StateHash;

		int				m_WaitFlagHash;
		bool			m_WaitFlagValue;

		int 			m_CurrentIndex;
		int				m_Current;

		int				m_LoopBackIndex;

		bool			m_Play = false;














		private int GetIndex( int index )
		{
			// Indices wrap into the loop segment. Example: with 5 states and loop back at 2, index
			// 5 gives 2 and 6 gives 3; -1 gives 2, since the C# remainder keeps the dividend's
			// sign and -3 % 3 is 0.
			var len = m_States.Length - m_LoopBackIndex;
			index = m_LoopBackIndex +((index - m_LoopBackIndex) % len);
			return index;
		}



		public int CurrentIndex
		{
			get
			{
				return GetIndex( m_CurrentIndex );
			}
		}

		public int NextIndex
		{
			get
			{
				return GetIndex( m_CurrentIndex + 1 );
			}
		}

		public int PreviousIndex
		{
			get
			{
				return GetIndex( m_CurrentIndex - 1 );
			}
		}



		public string Current
		{
			get
			{
				return m_States[ CurrentIndex ];
			}
		}

		public string Next
		{
			get
			{
				return m_States[ NextIndex ];
			}
		}
		
		public string Previous
		{
			get
			{
				var index = PreviousIndex;
				return index >= 0 ? m_States[ index ] : null;
			}
		}






		public int LoopBackIndex
		{
			get { return m_LoopBackIndex; }
		}















		//==============================================
		// override aMb



		public override void Awake()
		{
			m_WaitFlagValue = false;
			m_WaitFlagHash =  Animator.StringToHash( m_WaitFlag );
			
			
			
			var count = m_States.Length;
			// With no states, m_Play stays false and Update does nothing.
			if( 0 < count )
			{
				m_StateHash = new int[ count ];

				for( int i = 0; i < count; i++ )
				{
					m_StateHash[ i ] = Animator.StringToHash( m_States[i] );
				}
				
				
				m_LoopBackIndex = Array.IndexOf( m_States, m_LoopBackState );

				
				m_Current = m_StateHash[0];
				
				m_Play = true;
			}
		}



		void Update()
		{
			if( m_Play )
			{
				m_Animator.SetBool( m_WaitFlagHash, m_WaitFlagValue );
				
				var hash = m_Animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
				if( m_Current != hash )
				{
					m_Current      = hash;

					// A state not in m_States gives -1 here.
					m_CurrentIndex = Array.IndexOf( m_StateHash, m_Current );
				}
			}
		}




		public void SetWaitFlag( bool flag )
		{
			// The value reaches the Animator on the next Update.
			m_WaitFlagValue = flag;
		}
	}

} // Samurai.UI

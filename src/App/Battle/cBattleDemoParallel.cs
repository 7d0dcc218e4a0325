/*
 * Tracks demo camera listeners that play at the same time, so callers can ask whether all of them
 * have finished, skip them together and destroy them together. One skip flag is pushed to the
 * instances: registration copies the current flag, skipAllDemo sets it on those that are playing,
 * and SkipEndAll clears it on all.
 */
using System.Collections.Generic;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 同時に再生しているバトルデモの一覧（終了判定・スキップ・破棄をまとめて行う）
	/// </summary>
	public class cBattleDemoParallel
	{
		/// <summary>
		/// Seconds before a released demo object is destroyed, so it can finish its last frames.
		/// </summary>
		private const float RELEASE_DELAY = 2.0f;

		/// <summary>
		/// Entries can compare equal to null after Unity destroys their object, so each loop checks
		/// them.
		/// </summary>
		private List<cMbBattleDemoCameraEventListener> m_DemoInstance = new List<cMbBattleDemoCameraEventListener>();
		private bool m_Skip = false;

		public bool Skip
		{
			get { return m_Skip; }
		}

		public void registDemoInstance( cMbBattleDemoCameraEventListener instance )
		{
			if( instance == null )
			{
				return;
			}
			// A duplicate is not added again, but it still receives the current skip flag.
			if( !m_DemoInstance.Contains( instance ) )
			{
				m_DemoInstance.Add( instance );
			}
			// A demo registered during a skip starts out skipping.
			instance.Skip = m_Skip;
		}

		/// <summary>
		/// 最初に登録した、まだ残っているデモ
		/// </summary>
		public cMbBattleDemoCameraEventListener getDemoInstance()
		{
			foreach( cMbBattleDemoCameraEventListener instance in m_DemoInstance )
			{
				if( instance != null )
				{
					return instance;
				}
			}
			return null;
		}

		/// <summary>
		/// 最後に登録した、まだ残っているデモ
		/// </summary>
		public cMbBattleDemoCameraEventListener getLastDemoInstance()
		{
			for( int i = m_DemoInstance.Count - 1; i >= 0; i-- )
			{
				if( m_DemoInstance[i] != null )
				{
					return m_DemoInstance[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Also true when the list is empty.
		/// </summary>
		public bool battleDemoIsEndAll()
		{
			foreach( cMbBattleDemoCameraEventListener instance in m_DemoInstance )
			{
				if( instance != null && instance.IsPlaying )
				{
					return false;
				}
			}
			return true;
		}

		public void releaseDemoInstanceAll()
		{
			foreach( cMbBattleDemoCameraEventListener instance in m_DemoInstance )
			{
				if( instance != null )
				{
					// The object is destroyed after the delay, and the list is emptied at once.
					UnityEngine.Object.Destroy( instance.gameObject, RELEASE_DELAY );
				}
			}
			m_DemoInstance.Clear();
		}

		/// <summary>
		/// 再生中のデモを全てスキップする
		/// </summary>
		/// <returns>再生中のデモがあってスキップを始めた時true</returns>
		public bool skipAllDemo()
		{
			if( m_Skip )
			{
				// While a skip is already running, nothing changes.
				return false;
			}

			bool playing = false;
			foreach( cMbBattleDemoCameraEventListener instance in m_DemoInstance )
			{
				if( instance != null && instance.IsPlaying )
				{
					playing = true;
					instance.Skip = true;
				}
			}
			// The flag stays false when nothing was playing.
			m_Skip = playing;
			return playing;
		}

		public void SkipEndAll()
		{
			m_Skip = false;
			foreach( cMbBattleDemoCameraEventListener instance in m_DemoInstance )
			{
				if( instance != null )
				{
					instance.Skip = false;
				}
			}
		}
	}
}

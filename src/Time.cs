/*
 * Wraps UnityEngine.Time behind static properties and adds an averaged frame rate, a pause switch
 * and frame counts on a 30 per second timeline. The constructor stores the newest instance in
 * g_Time. Pause, FPS, frame and the timeScale setter all read that instance, so one must exist
 * before they are used. Each Update call counts one frame. Once at least 0.1 real seconds have
 * passed, Update pushes a rate sample into an eight-slot ring and advances the frame counter.
 * Pause and the timeScale setter share m_backupTimeScale.
 */
using UnityEngine;

namespace Samurai{
	public class Time
	{
		static Time g_Time = null;
		
		private const int FPS_SIZE = 8;
		private const float FPS_INTERVAL = 0.1f;
		
		float 			m_fps_oldTime 			= 0;
		private float 	m_usedmemory_oldTime 	= 0;
		private float 	m_materialcount_oldTime	= 0;
		int 			m_fps_frameCount 		= 0;
		int 			m_fps_count 			= 0;
		private float	m_fps_amount	 		= 0;
		/// <summary>
		/// Ring of the last FPS_SIZE rate samples; m_fps_amount keeps their running sum, so the
		/// mean needs no loop.
		/// </summary>
		float[] 		m_fps_rate 				= null;
		private float	m_fps 		 			= 0;
		private float	m_frame					= 0;
		private GUIStyle	m_fps_style			= new GUIStyle();
		
		bool			m_Pause					= false;
		float			m_backupTimeScale		= 0;
		
		const float		USED_MEMORY_INTERVAL	= 0.5f;
		const float		USED_MATERIAL_INTERVAL	= 1.0f;
		
		static uint		m_maxMemorySize			= 0;
		uint			m_memorySize			= 0;
		
		static int		m_maxCoroutine			= 0;
		static int		m_maxNowCoroutine		= 0;
		int				m_materialCount			= 0;
		
		public Time()
		{
			m_fps_rate			= new float[FPS_SIZE];
			m_fps_oldTime 		= 0;
			m_usedmemory_oldTime = 0;
			m_fps_style.normal.textColor = Color.white;
			m_Pause				= false;
			g_Time = this;
		}
		
		static public Time GetInstance()
		{
			// With no instance yet, a new one is returned, and its constructor registers it in
			// g_Time.
			if( g_Time == null )
			{
				return new Time();
			}
			
			return g_Time;
		}
		
		static public void DeleteInstance()
		{
		}

		public static bool Pause
		{
			get
			{
				return g_Time.m_Pause;
			}
			set
			{
				// Ignoring repeats keeps a second pause from saving 0 as the scale to restore.
				if( g_Time.m_Pause == value ){ return; }
				g_Time.m_Pause = value;
				if( g_Time.m_Pause )
				{
					g_Time.m_backupTimeScale = UnityEngine.Time.timeScale;
					UnityEngine.Time.timeScale = 0;
				}
				else
				{
					// Restores the scale saved when the pause began.
					UnityEngine.Time.timeScale = g_Time.m_backupTimeScale;
				}
			}
		}

		/// <summary>
		/// m_fps is ten times the mean of the eight samples, so this returns the mean itself.
		/// </summary>
		public static float		FPS								{get{ return g_Time.m_fps/10.0f; }}
		
		public static int		captureFramerate				{get{ return UnityEngine.Time.captureFramerate; } set{ UnityEngine.Time.captureFramerate = value; }}
		
		public static float		fixedTime						{get{ return UnityEngine.Time.fixedTime; }}
		public static float		maximumDeltaTime				{get{ return UnityEngine.Time.maximumDeltaTime; } set{ UnityEngine.Time.maximumDeltaTime = value; }}
		public static float		realtimeSinceStartup			{get{ return UnityEngine.Time.realtimeSinceStartup; }}
		public static float		time							{get{ return UnityEngine.Time.time; }}
		public static float		timeScale						{get{ return UnityEngine.Time.timeScale; }
			set
			{
				// While paused, the scale stays 0 and the requested value is dropped, not stored.
				if( Pause )
				{
					Debug.LogInfo( "Time : pausing now!" );
					return;
				}

				g_Time.m_backupTimeScale = UnityEngine.Time.timeScale;
				UnityEngine.Time.timeScale = value;
			}}
		public static float		timeSinceLevelLoad				{get{ return UnityEngine.Time.timeSinceLevelLoad; }}
		public static float		unscaledDeltaTime				{get{ return UnityEngine.Time.unscaledDeltaTime; }}
		public static float		unscaledTime					{get{ return UnityEngine.Time.unscaledTime; }}

		public static float		frameCount						{get{ return UnityEngine.Time.frameCount; }}
		
		public static float		deltaTime						{get{ return UnityEngine.Time.deltaTime; }}
		public static float		fixedDeltaTime					{get{ return UnityEngine.Time.fixedDeltaTime; } set{ UnityEngine.Time.fixedDeltaTime = value; }}
		public static float		smoothDeltaTime					{get{ return UnityEngine.Time.smoothDeltaTime; }}

		/// <summary>
		/// Elapsed time in frames of a 30 per second timeline: at 60 fps, a deltaTime of 0.0167 s
		/// gives about 0.5.
		/// </summary>
		public static float		deltaFrame						{get{ return UnityEngine.Time.deltaTime*30.0f; }}
		public static float		fixedDeltaFrame					{get{ return UnityEngine.Time.fixedDeltaTime*30; }}
		public static float		smoothDeltaFrame				{get{ return UnityEngine.Time.smoothDeltaTime*30; }}
		
		public static float		frame							{get{ return g_Time.m_frame; }}

		public void Update()
		{
			if( App.cGameManager.GetInstance() == null ){ return; }
			
			m_fps_frameCount++;

			float		hensa = realtimeSinceStartup-m_fps_oldTime;
			
			if(hensa >= FPS_INTERVAL)
			{
				cUtility.WrappingProfile
				(
					"text update():",
					()=>
					{
						// Example: 6 frames in 0.1 s gives 60. The slot being overwritten holds
						// the oldest sample, so its value leaves the sum before 60 enters. Until
						// eight samples exist, the empty slots count as 0 in the mean.
						float count_s			= m_fps_frameCount/hensa;
						m_fps_count 			= (m_fps_count+1)%FPS_SIZE;
						m_fps_amount			= m_fps_amount - m_fps_rate[m_fps_count] + count_s;
						m_fps_rate[m_fps_count]	= count_s;
						m_fps					= ((m_fps_amount)*10.0f)/(float)FPS_SIZE;
						int tmp					= (int)m_fps;
						int tmp2				= tmp%10;
						tmp						/= 10;
						
						m_frame					+= deltaFrame;
						
						m_fps_oldTime			= realtimeSinceStartup;
						m_fps_frameCount		= 0;
					}
				);
			}
		}
		

	}

} // Samurai

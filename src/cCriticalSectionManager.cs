/*
 * Coroutine-based counting locks named by enum values, grouped per enum type inside a lazily
 * created static instance. A caller yields Lock(value) in a coroutine, which waits until the other
 * sections of that enum type have a zero count, then increments its own; Unlock decrements it.
 * Enums of different types never block each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai {
	public class cCriticalSectionManager {
		/// <summary>
		/// Caches the boxed Enum for each "Type.Member" string so repeated calls skip Enum.Parse.
		/// </summary>
		private static Dictionary<string, Enum> g_enumBuffer = new Dictionary<string, Enum>();
		private static cCriticalSectionManager instance { get; set; }
		private Dictionary<Type, cCriticalSections> m_sections = new Dictionary<Type, cCriticalSections>();
		
		private class cCriticalSections {
			private Dictionary<Enum, cCriticalSection> m_CriticalSection = new Dictionary<Enum, cCriticalSection>();
			
			public void Lock(Enum section, string lastLogBody)
			{
				if( !m_CriticalSection.ContainsKey(section) ) {
					m_CriticalSection[section] = new cCriticalSection(section);
				}
				m_CriticalSection[section].count += 1;
			}
			
			public void Unlock(Enum section)
			{
				// Unlocking a section that was never locked does nothing; the count stops at zero,
				// so after one lock, two unlocks go 1, 0, 0.
				if( !m_CriticalSection.ContainsKey(section) ) { return; }
				
				m_CriticalSection[section].count -= 1;
				if ( m_CriticalSection[section].count <= 0 ) {
					m_CriticalSection[section].count = 0;
				}
			}
			
			/// <summary>
			/// Polls once per frame. With arrowSameSection true the caller's own section counts
			/// too; with X held, Lock(X, false) passes at once while Lock(Y) waits.
			/// </summary>
			public IEnumerator Wait(Enum section, bool arrowSameSection)
			{
				while (true) {
					// Only the number of busy keys is used, to decide whether to keep waiting.
					var keys = new List<Enum>();
					
					foreach (var i in m_CriticalSection) {
						if ( !arrowSameSection && i.Key.Equals(section) ) { continue; }
						if ( i.Value.keepWaiting ) { keys.Add(i.Key); }
					}

					if ( keys.Count == 0 ) {
						break;
					}

					yield return null;
				}
			}
			
			public override string ToString()
			{
				return CSObject.ToStringDict(m_CriticalSection);
			}
			
			private class cCriticalSection : CustomYieldInstruction  {
				public cCriticalSection(Enum _section) {
					section = _section;
					lastLogBody = new Stack<string>();
				}
				public Enum section { get; private set; }
				public int count { get; set; }
				public Stack<string> lastLogBody {get;set;}
				
				public override bool keepWaiting {
					get { return count > 0; }
				}
				
				/// <summary>
				/// Prints the count, then any non-empty log entries as "[a],[b],)", or the count
				/// alone.
				/// </summary>
				public override string ToString()
				{
					if ( lastLogBody.Count > 0 ) {
						string strLastLogs = string.Empty;
						foreach (var i in lastLogBody) {
							if ( i == string.Empty ) { continue; }
							strLastLogs += "["+i+"],";
						}
						if ( strLastLogs != string.Empty ) {
							return string.Empty + count + strLastLogs + ")";
						}
					}
					
					return string.Empty + count;
				}
			}
		}

		public cCriticalSectionManager() {}
		
		private IEnumerator _Lock(Type type, Enum section, bool arrowSameSection, string logBody)
		{
			if ( !m_sections.ContainsKey(type) ) {
				m_sections[type] = new cCriticalSections();
			}
			
			// No yield separates the wait from the increment, so no other coroutine can slip in
			// between.
			yield return m_sections[type].Wait(section, arrowSameSection);

			m_sections[type].Lock(section, logBody);
		}
		
		private void _Unlock(Type type, Enum section)
		{
			if ( !m_sections.ContainsKey(type) ) { return ; }
			m_sections[type].Unlock(section);
		}


		/// <summary>
		/// section.ToString() gives the member name, which Enum.Parse turns back into a boxed value
		/// of that type.
		/// </summary>
		private static Enum GetEnumObject<ENUM>(Type type, ENUM section) where ENUM : struct, IConvertible {
			string strHash = type + "." + section.ToString();
			
			if ( g_enumBuffer.ContainsKey(strHash) ) { return g_enumBuffer[strHash] ; }
			
			var value = Enum.Parse(type, section.ToString());
			g_enumBuffer[strHash] = (Enum)value;
			
			return g_enumBuffer[strHash];
		}
		
		/// <summary>
		/// 크리티컬 섹션에 들어감
		/// 이때 대기하는 동안에는 크리티컬 섹션에 들어가지 않는다.
		/// </summary>
		public static IEnumerator Lock<ENUM>(ENUM section, bool arrowSameSection = true, string logBody = "") where ENUM : struct, IConvertible {
			var type = typeof(ENUM);
			
			// Lock is not an iterator, so this check throws at the call, before anything is
			// yielded.
			if ( !type.IsEnum ) { throw new ArgumentException("ENUM must be an enumerated type"); }
			
			if ( instance == null ) { instance = new cCriticalSectionManager(); }
			return instance._Lock(type, GetEnumObject(type, section), arrowSameSection, logBody);
		}

		/// <summary>
		/// 섹션을 나옴
		/// </summary>
		public static void Unlock<ENUM>(ENUM section) where ENUM : struct, IConvertible {
			var type = typeof(ENUM);
			
			if ( !type.IsEnum ) { throw new ArgumentException("ENUM must be an enumerated type"); }
			
			// Unlock before any Lock is ignored.
			if ( instance == null ) { return ; }
			instance._Unlock(type, GetEnumObject(type, section));
		}

		
		/// <summary>
		/// Declared with new, so this hides object.ToString; a call through an object reference
		/// gets the default text instead.
		/// </summary>
		public new string ToString()
		{
			if ( m_sections == null ) { return string.Empty; }

			return CSObject.ToStringDict(m_sections);
		}
		
		public static string ToStringOut()
		{
			if ( instance == null ) { return string.Empty; }
			
			return instance.ToString();
		}
		
		/// <summary>
		/// 초기화 하기.
		/// </summary>
		public static void Initialize()
		{
			// Drops the instance and every count; the next Lock starts fresh, while the enum cache
			// is kept.
			instance = null;
		}
	}
}

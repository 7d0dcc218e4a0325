/*
 * Reads one value from a string-keyed dictionary and hands it to a callback as type T; a null
 * dictionary or missing key means no callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai {
	public static class cCast {
		public delegate void dCast<T>(T val); 
		
		public static void Cast<T>(Dictionary<string, object> objs, string key, dCast<T> callback)
		{
			if ( objs == null )
			{
				return;
			}

			object data;
			if ( objs.TryGetValue(key,out data) )
			{
				// Goes through the string form, so a stored 5 becomes "5", then int 5; unparseable
				// text throws.
				callback((T)System.Convert.ChangeType(data.ToString(), typeof(T)));
			}
		}

		public static void CastEnum<T>(Dictionary<string, object> objs, string key, dCast<T> callback) where T : struct, System.IComparable, System.IFormattable, System.IConvertible {
			if ( objs == null )
			{
				return;
			}

			object data;
			if( objs.TryGetValue(key,out data) )
			{
				// Matches by member name: "Idle" finds Idle, but "1" matches nothing and no
				// callback runs.
				foreach ( var i in System.Enum.GetValues( typeof(T) ) )
				{
					if ( i.ToString() == data.ToString() )
					{
						callback((T)i);
						break;
					}
				}
			}
		}
	}
}

/*
 * Keeps one reusable List per string key and returns it emptied, so callers avoid allocating a new
 * list each time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai
{
    public class cTempList<T>
    {
        Dictionary<string, List<T> > m_dict = new Dictionary<string, List<T>>();

        public List<T> ClearAndGet(string key = "default")
        {
            List<T> list = null;
            if( m_dict.ContainsKey( key ) ) {
                list = m_dict[key];
            } else {
                list = new List<T>();
                m_dict.Add( key, list );
            }
            // Because the same instance is cleared and handed out, any list returned earlier for
            // this key is emptied as well.
            list.Clear();
            return list;
        }
    }
}

/*
 * Wraps a serialized List<T> behind an indexer, Count, ToArray and a settable List property, and
 * enumerates it with a hand-written non-generic enumerator. cSerializableListString closes the
 * type over string and marks it Serializable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.Serializable
{
    public class aSerializableList<T> : IEnumerable
    {
        [SerializeField]
        private List<T> list;

        public aSerializableList()
        {
            list = new List<T>();
        }

        #region Enumerator

        public IEnumerator GetEnumerator()
        {
            return new cTokenEnumerator(this);
        }

        /// <summary>
        /// Holds the wrapper rather than the list, so it reads whichever list the List property
        /// currently holds, and it checks Count on every MoveNext.
        /// </summary>
        private class cTokenEnumerator : IEnumerator
        {
            int position = -1;
            aSerializableList<T> t;

            public cTokenEnumerator(aSerializableList<T> t)
            {
                this.t = t;
            }

            public bool MoveNext()
            {
                if (position < t.list.Count - 1)
                {
                    position++;
                    return true;
                }
                else
                {
                    return false;
                }
            }


            public void Reset()
            {
                position = -1;
            }

            /// <summary>
            /// Reading Current before the first MoveNext indexes -1 and throws
            /// ArgumentOutOfRangeException; after MoveNext returns false it stays on the last item.
            /// </summary>
            public object Current
            {
                get { return t.list[position]; }
            }
        }

        #endregion

        #region accessor

        /// <summary>
        /// indexer
        /// </summary>
        public T this[int i] 
        {
            get { return list[i]; }
            set { list[i] = value; }
        }

        /// <summary>
        /// count
        /// </summary>
        public int Count
        {
            get { return list.Count; }
        }

        #endregion

        #region method

        public T[] ToArray()
        {
            return list.ToArray();
        }

        #endregion

        public List<T> List
        {
            get
            {
                return list;
            }
            // Replaces the backing list; setting null makes Count, the indexer and enumeration
            // throw.
            set
            {
                list = value;
            }
        }
    }

    [Serializable]
    public class cSerializableListString : aSerializableList<string>
    {

    }
}

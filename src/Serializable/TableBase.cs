/*
 * Gives Unity a serializable list of key/value entries and exposes it as a Dictionary built on
 * first request. The dictionary is cached, so later edits to the list returned by GetList are not
 * seen by GetTable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.Serializable
{
    [Serializable]
    public class TableBase<TKey, TValue, Type> where Type : KeyAndValue<TKey, TValue>
    {
        [SerializeField]
        private List<Type> list = null;
        private Dictionary<TKey, TValue> table;

        public TableBase() { }

        public Dictionary<TKey, TValue> GetTable()
        {
            if (table == null)
            {
                table = ConvertListToDictionary(list);
            }

            return table;
        }

        public List<Type> GetList()
        {
            return list;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, and a null list throws when
        /// it is enumerated.
        /// </summary>
        private static Dictionary<TKey, TValue> ConvertListToDictionary(List<Type> list)
        {
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            foreach (KeyAndValue<TKey, TValue> pair in list)
            {
                dictionary.Add(pair.Key, pair.Value);
            }
            return dictionary;
        }
    }

    [Serializable]
    public class KeyAndValue<TKey, TValue>
    {
        /// <summary>
        /// These are public fields so that Unity serializes both halves of each entry.
        /// </summary>
        public TKey Key;
        public TValue Value;

        public KeyAndValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public KeyAndValue(KeyValuePair<TKey, TValue> pair)
        {
            Key = pair.Key;
            Value = pair.Value;
        }
    }
}

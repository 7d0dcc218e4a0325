/*
 * Wraps an IEnumerator so it can be stepped like a coroutine, and once the enumerator finishes,
 * stores a value from the supplied function into Result.
 */
using Samurai;
using Samurai.App;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Galnovo.Demo.ImageProcessing
{
    public class Wait<T>
    {
        T result;
        bool hasResult;
        System.Collections.IEnumerator ie;
        System.Func<T> set;

        public Wait(System.Collections.IEnumerator e, System.Func<T> f)
        {
            ie = e;
            set = f;
        }

        public bool MoveNext()
        {
            var next = ie.MoveNext();
            // The function runs only once, on the first MoveNext that reports the enumerator has
            // finished. Reading Result before then throws.
            if (!next && !hasResult)
            {
                result = set();
                hasResult = true;
            }

            return next;
        }

        public object Current
        {
            get { return ie.Current; }
        }

        public T Result
        {
            get
            {
                if (!hasResult)
                {
                    throw new System.Exception("BUG");
                }
                return result;
            }
        }
    }
}

/*
 * Wraps a non-generic IEnumerator so it can be consumed as IEnumerator<T>: MoveNext and Reset pass
 * straight through, and the generic Current casts each element to T.
 */
#region usings

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace CalsaVel.Core.Support
{
    /// <summary>
    /// An enumerator for the native list
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class NativeListEnumerator<T> : IEnumerator <T>
        {
            private IEnumerator nativeEnumerator;

            public NativeListEnumerator(IEnumerator _nativeEnumeratorParameter)
            {
                nativeEnumerator = _nativeEnumeratorParameter;
            }

            #region IEnumerator<T> Member

            /// <summary>
            /// Explicit implementation, so the typed value is reached only through an
            /// IEnumerator&lt;T&gt; reference; the cast throws InvalidCastException when an element
            /// is not a T.
            /// </summary>
            T IEnumerator <T>.Current
            {
                get { return (T) (nativeEnumerator.Current); }
            }
            #endregion

            #region IDisposable Member

            public void Dispose()
            {
                // Drops only the reference to the wrapped enumerator, so any later call on this
                // instance dereferences null.
                nativeEnumerator = null;
            }
            #endregion

            #region IEnumerator Member

            public bool MoveNext()
            {
                return nativeEnumerator.MoveNext();
            }

            public void Reset()
            {
                nativeEnumerator.Reset();
            }

            public object Current
            {
                get { return nativeEnumerator.Current; }
            }
            #endregion
        }
}

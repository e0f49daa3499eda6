#region usings

using System.Collections;
using System.Collections.Generic;

#endregion

namespace CalsaVel.Core.Support
{
    /// <summary>
    /// A list which has an native IList object to manage
    /// </summary>
    /// <typeparam name="T">generics parameter to realize the casting</typeparam>
    public class ListAdapterCollection<T> : IEnumerable<T>
        {
            /// <summary>
            /// Items are not copied; the wrapped list is read live, so changes to it show up in
            /// later enumerations.
            /// </summary>
            private readonly IList nativeList;

            // constructor
            #region ListAdapterCollection
            public ListAdapterCollection(IList _nativeListParameter)
            {
                nativeList = _nativeListParameter;
            }
            #endregion

            #region IEnumerable<T> Members
            /// <summary>
            /// The typed enumerator casts each element to T lazily, so a wrong element type fails
            /// only when Current is read.
            /// </summary>
            IEnumerator<T> IEnumerable<T>.GetEnumerator()
            {
                return new NativeListEnumerator<T>(GetEnumerator());
            }

            public IEnumerator GetEnumerator()
            {
                return nativeList.GetEnumerator();
            }
            #endregion
        }
}

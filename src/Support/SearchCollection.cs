/*
 * Keyed collection of searches under their Id, used for a search's child list. Its constructors
 * are internal, so other assemblies only receive instances. A null item passed for keying throws
 * ArgumentNullException.
 */
using System;
using CalsaVel.Support;

namespace CalsaVel.Support
{
    [Serializable]
    public sealed class SearchCollection: KeyedCollectionBase<string, ISearch>
    {
        internal SearchCollection(KeyedCollectionBase<string, ISearch> _filters, bool _createReadonly)
            : base(_filters, _createReadonly)
        {
        }
        
        internal SearchCollection() { }

        public override string GetKeyForItem(ISearch _item)
        {
            if (_item == null)
            {
                throw new ArgumentNullException("_item");
            }

            return _item.Id;
        }
    }
}

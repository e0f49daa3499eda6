/*
 * Keyed collection of meta filters, looked up by Name; a null item passed for keying throws
 * ArgumentNullException. The two-argument constructor hands a source collection and a read-only
 * flag to the base.
 */
using System;

namespace CalsaVel.Support
{
    [Serializable]
    public sealed class MetaFilterCollection: KeyedCollectionBase<string, IMetaFilter>
    {
        public MetaFilterCollection(KeyedCollectionBase<string, IMetaFilter> _filters, bool _createReadonly)
            : base(_filters, _createReadonly)
        {
        }
        
        public MetaFilterCollection() { }

        public override string GetKeyForItem(IMetaFilter _item)
        {
            if (_item == null)
            {
                throw new ArgumentNullException("_item");
            }

            return _item.Name;
        }
    }
}

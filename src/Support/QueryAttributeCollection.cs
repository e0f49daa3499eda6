/*
 * A keyed collection of strings whose items yield no key, so entries must go in through the key
 * indexer. Add, Insert, Contains and IndexOf throw NotSupportedException.
 */
using System;

namespace CalsaVel.Support
{
  /// <summary>
  /// Collects attributes for a search query
  /// </summary>
  [Serializable()]
  public class QueryAttributeCollection : KeyedCollectionBase<String, String>
  {
    internal QueryAttributeCollection(KeyedCollectionBase<String, String> attributes, Boolean createReadonly)
      : base(attributes, createReadonly)
    {
    }

    public override string GetKeyForItem(string item)
    {
      throw new NotSupportedException();
    }

    public QueryAttributeCollection()
      : base()
    {
    }
  }
}

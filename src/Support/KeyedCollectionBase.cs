using System;
using System.Collections;
using System.Collections.Generic;

namespace CalsaVel.Support
{
  /// <summary>
  /// Keeps insertion order in _keys alongside a dictionary for lookup; both must always hold the
  /// same keys.
  /// </summary>
  [Serializable]
  public abstract class KeyedCollectionBase<TKey, TItem> : IList<TItem>
  {
    private readonly IDictionary<TKey, TItem> _items;
    private readonly List<TKey> _keys;
    private readonly Boolean _isReadonly;

    /// <summary>
    /// When implemented in an inheriting class returns the appropriate
    /// Key given an Instance.
    /// </summary>
    public abstract TKey GetKeyForItem(TItem _item);

    /// <summary>
    /// Initializes a new instance of the Collection class that is
    /// constructed from an existing Keyed Collection and is read only
    /// if requested.
    /// </summary>
    public KeyedCollectionBase(KeyedCollectionBase<TKey, TItem> collection, Boolean createReadonly)
    {
      // A null source yields a fresh empty, writable-by-default store.
      if (collection == null)
      {
        _items = new Dictionary<TKey, TItem>();
        _keys = new List<TKey>();
      }
      else
      {
        // Shares the source's storage rather than copying, so a read-only view still reflects
        // changes made through the original.
        _items = collection._items;
        _keys = collection._keys;
      }

      _isReadonly = createReadonly;
    }

    /// <summary>
    /// Initializes a new instance of the Collection class that is
    /// read only and constructed from an existing Keyed Collection.
    /// </summary>
    public KeyedCollectionBase(KeyedCollectionBase<TKey, TItem> collection)
      : this(collection, true)
    {
    }

    public KeyedCollectionBase()
      : this(null, false)
    {
    }

    /// <summary>
    /// Should be called by methods that modify the contents of a
    /// collection before making the modification.  throws an exception
    /// if the collection is readonly.
    /// </summary>
    protected void MethodModifiesCollection()
    {
      // Only the methods that call this are guarded.
      if (IsReadOnly)
        throw new NotSupportedException();
    }
    public Boolean ContainsKey(TKey key)
    {
      return _items.ContainsKey(key);  
    }

    public Boolean Remove(TKey key)
    {
      MethodModifiesCollection();

      // The key list is only touched when the dictionary held the key, due to short-circuiting.
      return _items.Remove(key) && _keys.Remove(key);
    }

    public TItem this[TKey key]
    {
      get
      {
        // A missing key yields default(TItem) rather than throwing.
        TItem value;
        _items.TryGetValue(key, out value);
        return value;
      }
      set
      {
        MethodModifiesCollection();

        // Replacing an existing key keeps its position.
        if (_items.ContainsKey(key))
        {
          _items[key] = value;
          return;
        }

        _items.Add(key, value);
        _keys.Add(key);
      }
    }

    public Boolean TryGetValue(TKey key, out TItem value)
    {
      return _items.TryGetValue(key, out value);
    }

    public int IndexOfKey(TKey key)
    {
      return _keys.IndexOf(key);
    }

    #region IList<TItem> Members

    public int IndexOf(TItem item)
    {
      TKey key = GetKeyForItem(item);
      return _keys.IndexOf(key);
    }

    /// <summary>
    /// Adds to the dictionary first, so a duplicate key throws before the order list changes.
    /// </summary>
    public void Insert(int index, TItem item)
    {
      MethodModifiesCollection();

      TKey key = GetKeyForItem(item);
      _items.Add(key, item);
      _keys.Insert(index, key);
    }

    public void RemoveAt(int index)
    {
      MethodModifiesCollection();

      // The readonly guard runs again inside Remove.
      TKey key = _keys[index];
      Remove(key);
    }

    public TItem this[int index]
    {
      get
      {
        TKey key = _keys[index];
        return this[key];
      }
      set
      {
        MethodModifiesCollection();

        // Removing the old key before adding lets an item with the same key replace itself; a new
        // key already present elsewhere throws before anything changes.
        TKey keyOld = _keys[index];
        TKey keyNew = GetKeyForItem(value);

        int existing = _keys.IndexOf(keyNew);
        if (existing >= 0 && existing != index)
          throw new ArgumentException();

        _keys.Remove(keyOld);
        _items.Remove(keyOld);

        _keys.Insert(index, keyNew);
        _items.Add(keyNew, value);
      }
    }

    /// <summary>
    /// Changes only the order; an item that is not present throws.
    /// </summary>
    public void Move(int _index, TItem _item)
    {
      MethodModifiesCollection();

      TKey key = GetKeyForItem(_item);
      if (!_items.ContainsKey(key))
        throw new ArgumentException();
      _keys.Remove(key);
      _keys.Insert(_index, key);
    }
    #endregion

    #region ICollection<TItem> Members

    public void Add(TItem _item)
    {
      MethodModifiesCollection();

      TKey key = GetKeyForItem(_item);

      _items.Add(key, _item);
      _keys.Add(key);
    }

    /// <summary>
    /// Edits the specified item.
    /// </summary>
    /// <param name="_item">The item.</param>
    public void Edit(TItem _item)
    {
      MethodModifiesCollection();

      TKey key = GetKeyForItem(_item);
      // The item must already be present by key; otherwise IndexOf of the default value is used
      // and the index setter fails.
      TItem type = this[key];
      int index = IndexOf(type);

      this[index] = _item;
    }

    public void Clear()
    {
      MethodModifiesCollection();

      _items.Clear();
      _keys.Clear();
    }

    public Boolean Contains(TItem item)
    {
      TKey key = GetKeyForItem(item);
      return _items.ContainsKey(key);
    }

    public void CopyTo(TItem[] array, int arrayIndex)
    {
      // Copies in the key order used by enumeration and indexing.
      _keys.ConvertAll(k => _items[k]).CopyTo(array, arrayIndex);
    }

    public int Count
    {
      get { return _items.Count; }
    }

    public Boolean IsReadOnly
    {
      get { return _isReadonly; }
    }

    public Boolean Remove(TItem item)
    {
      MethodModifiesCollection();

      TKey key = GetKeyForItem(item);
      return _items.Remove(key) && _keys.Remove(key);
    }

    #endregion

    #region IEnumerable<TItem> Members

    public IEnumerator<TItem> GetEnumerator()
    {
      return new Enumerator(this);
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return new Enumerator(this);
    }

    #endregion

    /// <summary>
    /// Enumerates in key order and looks each key up in the dictionary.
    /// </summary>
    [Serializable]
    public struct Enumerator : IEnumerator<TItem>
    {
      private readonly IDictionary<TKey, TItem> _items;
      private readonly IEnumerator<TKey> _keys;

      internal Enumerator(KeyedCollectionBase<TKey, TItem> collection)
      {
        _items = collection._items;
        _keys = collection._keys.GetEnumerator();
      }

      public void Dispose()
      {}

      public Boolean MoveNext()
      {
        return _keys.MoveNext();
      }

      public TItem Current
      {
        // Throws KeyNotFoundException if the key list holds a key absent from the dictionary.
        get { return _items[_keys.Current]; }
      }

      Object IEnumerator.Current
      {
        get { return Current; }
      }

      void IEnumerator.Reset()
      {
        _keys.Reset();
      }
    }
  }
}

/*
 * Holds DataRows keyed by a long read from the column named at construction; adding a duplicate
 * key throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;

namespace CalsaVel.Support
{
  public class KeyedDataRowCollection : KeyedCollection<long, DataRow>
  {
    private readonly string keyColumn;

    public KeyedDataRowCollection(string _keyColumn)
    {
      keyColumn = _keyColumn;
    }

    #region KeyedCollection Overrides

    protected override long GetKeyForItem(DataRow _row)
    {
      // Convert.ToInt64 throws on a DBNull key value.
      return Convert.ToInt64(_row[keyColumn]);
    }

    #endregion
  }
}

/*
 * Builds a ListDictionary from one or two source dictionaries, copying the entries in the order
 * each source enumerates its keys. A key found twice is logged and rethrown as an
 * ArgumentException that names the key, so construction fails instead of overwriting.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using log4net;

namespace CalsaVel.Support
{
  [Serializable()]
  public class MergeDictionary : ListDictionary
  {
    static ILog log = LogManager.GetLogger(typeof(MergeDictionary));

    public MergeDictionary(IDictionary _dictionary1)
    {
      AddDictionary(_dictionary1);
    }

    public MergeDictionary(IDictionary _dictionary1, IDictionary _dictionary2)
    {
      AddDictionary(_dictionary1);
      AddDictionary(_dictionary2);
    }

    protected void AddDictionary(IDictionary _dictionary)
    {
      // Add the elements of the dictionary to the collection
      IEnumerator enumerator = _dictionary.Keys.GetEnumerator();
      while (enumerator.MoveNext())
      {
        object key = enumerator.Current;
        object value = _dictionary[key];
        try
        {
          // ListDictionary.Add throws ArgumentException on a duplicate key, including a key
          // already taken from the first dictionary.
          Add(key, value);
        }
        catch (ArgumentException ex)
        {
          log.Error("Entry with Key: " + key + " allready exists in dictionary!", ex);
          throw new ArgumentException("Entry with Key: " + key + " allready exists in dictionary! (" + ex.Message + ")", ex);
        }
      }
    } 
  }
}

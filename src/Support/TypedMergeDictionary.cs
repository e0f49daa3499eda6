/*
 * Builds a typed Dictionary from one or two untyped dictionaries. Unlike MergeDictionary, a key
 * repeated in the second source overwrites the value from the first instead of failing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalsaVel.Support
{
	[Serializable()]
	public class TypedMergeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
    public TypedMergeDictionary(IDictionary _dictionary1)
		{
      AddDictionary(_dictionary1);
		}
		
    public TypedMergeDictionary(IDictionary _dictionary1, IDictionary _dictionary2)
		{
      AddDictionary(_dictionary1); 
			AddDictionary(_dictionary2); 
		}

    protected void AddDictionary(IDictionary _dictionary)
		{
      foreach (DictionaryEntry entry in _dictionary)
			{
        // An entry whose key or value is not of the given types throws ArgumentException. A null
        // value also throws, because null never passes the is test.
        if (entry.Value is TValue && entry.Key is TKey)
				{
          TKey key = (TKey)entry.Key;
          TValue value = (TValue)entry.Value;
					
					if (!this.ContainsKey(key))
					{
						Add(key, value);
					}
					else
					{
						this[key] = value;
					}
				}
				else
				{
          throw new ArgumentException("Unable to create TypedMergeDictionary object. Please use correct TKey, TValue instances to define dictionary.");
				}
			}
		}
	}
}

/*
 * Converts a name, or an integer passed as its decimal text, into enum value T through Enum.Parse.
 */
using System;

namespace CalsaVel.Support
{
  public static class EnumerationUtils
  {
    public static T Parse<T>(string _string)
    {
      return (T)Enum.Parse(typeof(T), _string);
    }

    public static T Parse<T>(int _value)
    {
      return Parse<T>(_value.ToString());
    }
  }
}

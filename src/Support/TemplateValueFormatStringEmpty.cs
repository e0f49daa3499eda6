/*
 * Turns null or empty values into the "{EMPTY}" placeholder and other values into their string
 * form. TemplateGroupProcessor deletes any group whose matched text contains that placeholder.
 */
using System;

namespace CalsaVel.Support
{
  [Serializable()]
  public class TemplateValueFormatStringEmpty : ITemplateValueFormatProcessor
  {
    public const string EMPTY_VALUE_PLACEHOLDER = "{EMPTY}";
    #region ITemplateValueFormat Members

    public object ParseObjectValue(object _value)
    {
      String sValue = Convert.ToString(_value);
      if( String.IsNullOrEmpty(sValue) )
      {
        return EMPTY_VALUE_PLACEHOLDER;
      }

      return sValue;
    }

    #endregion
  }
}

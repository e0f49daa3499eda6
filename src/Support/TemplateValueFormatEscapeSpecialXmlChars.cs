/*
 * Converts the value to a string and HTML-encodes it, so "a<b & c" becomes "a&lt;b &amp; c".
 */
using System;
using System.Web;

namespace CalsaVel.Support
{
  [Serializable()]
  public class TemplateValueFormatEscapeSpecialXmlChars : ITemplateValueFormatProcessor
  {
    #region ITemplateValueFormat Members

    public object ParseObjectValue(object _value)
    {
      String sValue = Convert.ToString(_value);
      return HttpUtility.HtmlEncode( sValue );
    }

    #endregion
  }
}

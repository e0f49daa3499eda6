using System;
using System.Security;
using System.Web;

namespace CalsaVel.Support {
  /// <summary>
  /// Prepares a data value for insertion into Word XML: decode HTML entities, turn br tags into new
  /// lines, then XML-escape.
  /// </summary>
  public class TemplateValueFormatProcessorXml : ITemplateValueFormatProcessor {
    /// <summary>
    /// Null values become an empty string through Convert.ToString, so the result is never null.
    /// </summary>
    public object ParseObjectValue(object _value) {
      //Converting to string here so we're sure
      //that we can call Replace().
      string processedValue = Convert.ToString(_value);

      //Decode HTML Codes (for example: &lt; --> <)
      processedValue = HttpUtility.HtmlDecode(processedValue);

      //Handle <br /> and \n as simple new lines here
      //because there seems to be an issue when switching
      //through word - the <br /> after the opening sdt tag
      //is being removed, e.g. when working with repeaters.
      processedValue = HtmlParserUtils.ReplaceBrTagByNewLine(processedValue);

      //The value has to be XML escaped as well.
      string escapedProcessedValue = SecurityElement.Escape(processedValue);

      // Escaping must come last; decoding after it would turn the escaped markup back into raw
      // XML.
      return escapedProcessedValue;
    }
  }
}

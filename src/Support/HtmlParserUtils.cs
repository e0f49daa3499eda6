/*
 * Static string helpers for HTML and XML text: they strip tags other than br, convert between
 * newlines and br tags, drop characters that XML 1.0 forbids, escape and unescape angle brackets,
 * and insert text into a body element. Each helper works only on the string it is given, and the
 * two regexes are compiled once and shared.
 */
using System.Text;
using System;
using System.Net.Mail;
using System.Net.Mime;
using System.Text.RegularExpressions;

namespace CalsaVel.Support
{
  public class HtmlParserUtils
  {
    /// <summary>
    /// Matches any tag whose name does not begin with br, so &lt;br&gt; and &lt;br /&gt; survive;
    /// the lazy (.|\n)*? ends each match at the first &gt; even across lines.
    /// </summary>
    private static readonly Regex brRegEx = new Regex ("<(?![bB][rR])(.|\n)*?>", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    /// <summary>
    /// Group 1 greedily captures everything from the first body tag to the last body-like tag;
    /// Singleline lets it span lines.
    /// </summary>
    private static readonly Regex bodyTagRegEx = new Regex ("<\\s*body[^>]*>(.*)<[\\s/]*body[^>]*>", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    public static string StripHTML (string _htmlString)
    {           
      string convertedString = _htmlString;
      // Null or empty input is returned unchanged.
      if (!string.IsNullOrEmpty(convertedString))
        convertedString = brRegEx.Replace (convertedString, string.Empty);
      return convertedString;
    }

    public static string ReplaceNewLineByBrTag(string _text)
    {
      // Environment.NewLine is replaced first so a CRLF pair becomes one tag: "a\r\nb" gives "a<br
      // />b", not two tags.
      string convertedText = _text.Replace(Environment.NewLine, "<br />");
      convertedText = convertedText.Replace("\n", "<br />");

      return convertedText;
    }

    public static string ReplaceBrTagByNewLine(string _text)
    {
      // Matches <br>, <br/> and <br /> with any inner spacing or case.
      return Regex.Replace(_text, @"(?:\<\s*br\s*/?\s*\>)", Environment.NewLine, RegexOptions.Compiled |
                                                                                RegexOptions.IgnoreCase |
                                                                                RegexOptions.CultureInvariant);
    }

    public static string StripIllegalXmlChars (string _text)
    {
      var convertedText = new StringBuilder();

      // Null input yields an empty string.
      if (_text != null)
      {
        for (int i = 0; i < _text.Length; i++)
        {
          char t = _text[i];
          // Keeps only characters allowed by XML 1.0; one outside the basic plane is kept as a
          // whole surrogate pair.
          if ((t >= 0x00020 && t <= 0xD7FF) ||
            (t >= 0xE000 && t <= 0xFFFD) ||
            char.IsSurrogatePair(_text, i) || (i > 0 && char.IsSurrogatePair(_text, i - 1)) ||
            (t == 0x0009 || t == 0x000A || t == 0x000D))
          {
            convertedText.Append (t);
          }
        }
      }
      return convertedText.ToString();
    }

    public static string AddSpaceAfterLessThenCharacter(string _text)
    {
      // Collapsing "< " first stops an existing space from doubling: "a< b<c" becomes "a< b< c".
      string convertedText = _text.Replace ("< ", "<");
      convertedText = convertedText.Replace ("<", "< ");

      return convertedText;
    }

    public static string stripLTandGT (string htmlString)
    {
      string convertedString = htmlString.Replace ("<", "&lt;").Replace (">", "&gt;");

      return convertedString;
    }

    public static string readdLTandGT(string htmlString)
    {
      string convertedString = htmlString.Replace("&lt;", "<").Replace("&gt;", ">");

      return convertedString;
    }

    public static string AddStringToBodyTag (string _htmlString, string _value, bool _prefix)
    {
      string convertedString = _htmlString;
      Match bodyMatch = bodyTagRegEx.Match (convertedString);
      if (bodyMatch.Success)
      {
        string bodyContent = bodyMatch.Groups[1].Value;
        // String.Replace rejects an empty search string, so an empty body gets the value inserted
        // at the group's position instead.
        if (bodyContent.Length == 0)
        {
          convertedString = convertedString.Insert (bodyMatch.Groups[1].Index, _value);
        }
        else if (_prefix)
        {
          // Replace changes every occurrence of the body text in the whole string, not only the
          // matched one.
          convertedString = convertedString.Replace (bodyContent, _value + bodyContent);
        }
        else
        {
          convertedString = convertedString.Replace (bodyContent, bodyContent + _value);
        }
      }
      else
      {
        // Without a body tag the value is prepended or appended to the whole string.
        if (_prefix)
        {
          convertedString = _value + convertedString;
        }
        else
        {
          convertedString += _value;
        }
      }
      return convertedString;
    }
  }
}

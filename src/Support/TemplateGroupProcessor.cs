using System;
using System.Text.RegularExpressions;

namespace CalsaVel.Support
{
  /// <summary>
  /// Formats the mail text.
  /// </summary>
  [Serializable()]
  public class TemplateGroupProcessor : ITemplateProcessor
  {
    private const String GROUP_TAG = "GROUP:";

    #region ITemplateProcessor Members

    /// <summary>
    /// Parses the complete template according to iput data and mail parameters.
    /// </summary>
    /// <param name="_text"></param>
    /// <param name="_dataObject"></param>
    /// <returns></returns>
    public String ParseTemplate(String _text, Object _dataObject, TemplateManager _templateManager)
    {
      String text = _text;

      // Skips the regex pass entirely for text without group tags.
      if( text.Contains(GROUP_TAG) )
      {
        text = ParseGroups(text);
      }

      return text;
    }

    #endregion

    /// <summary>
    /// Parses the groups.
    /// </summary>
    /// <param name="_text">The text.</param>
    /// <returns></returns>
    private string ParseGroups(string _text)
    {
      String text = _text;
      MatchCollection matches = TemplateManager.GetMatchesCollection(GROUP_TAG, text);
      for (int i = 0; i < matches.Count; i++)
      {
        Match match = matches[i];

        // Group 1 of the match is the inner text kept when the group is shown.
        String replace = match.Result("$1");//now get the content of the InnerText since we have matched it by REGEX

        // A group whose content held an empty value is dropped as a whole, including its
        // surrounding text.
        if( match.Value.Contains(TemplateValueFormatStringEmpty.EMPTY_VALUE_PLACEHOLDER) )
        {
          // if one of the replaced vars has produced an empty value
          text = text.Replace(match.Value, String.Empty);//delete the match containing Column Tags!!!
        }
        else
        {
          text = text.Replace(match.Value, replace);//replace the match containing Column Tags with the content of the inner text!!!
        }
        
      }

      return text;
    }
  }
}

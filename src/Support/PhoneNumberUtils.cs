/*
 * Normalises phone numbers to digits only and joins several numbers into one semicolon-separated
 * string.
 */
using System;
using System.Text.RegularExpressions;

namespace CalsaVel.Support
{
  public class PhoneNumberUtils
  {
    public static string GetStrippedPhone(string _phone)
    {
      // Removes every character except 0 to 9, so "+49 (0)30-123" becomes "49030123". A null
      // _phone throws from Regex.Replace.
      Regex regEx = new Regex(@"[^0-9]");
      return regEx.Replace(_phone, string.Empty);
    }

    public static string CreateSearchPhoneString(string _phoneNumber)
    {
      string[] phoneNumbers = { _phoneNumber };
      return CreateSearchPhoneString(phoneNumbers);
    }

    public static string CreateSearchPhoneString(params string[] _phoneNumbers)
    {
      string result = string.Empty;
      string strippedPhone;
      foreach( string phone in _phoneNumbers )
      {
        strippedPhone = GetStrippedPhone(phone);
        // This tests result rather than the position, so numbers that strip to empty at the start
        // get no separator: {"x", "12", "34"} gives "12;34".
        if (string.IsNullOrEmpty(result))
        {
          result = strippedPhone;
        }
        else
        {
          result = result + ";" + strippedPhone;
        }
      }
      return result;
    }
  }
}

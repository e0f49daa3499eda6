using System;

namespace CalsaVel.Service
{
  /// <summary>
  /// Encapsulates the results of the user authentication so that the error reasons are
  /// separated from the way of communicating
  /// </summary>
  public class UserAuthenticationResult
  {
    /// <summary>
    /// Result codes are compared as strings, so a renamed value breaks callers that match on it.
    /// </summary>
    public const String SuccessfullyAuthenticated = "SuccessfullyAuthenticated";
    public const String LoginNameDoesNotExist = "LoginNameDoesNotExist";
    public const String UserIsLocked = "UserIsLocked";
    public const String CompanyIsLocked = "CompanyIsLocked";
    public const String InvalidSubstitute = "InvalidSubstitute";
    public const String InvalidPassword = "InvalidPassword";
    public const String PasswordChangeRequired = "PasswordChangeRequired";
    public const String PasswordSuccessfullyChanged = "PasswordSuccessfullyChanged";
    public const String InvalidRole = "InvalidRole";
    public const String UserLoggedOut = "UserLoggedOut";
    public const String RoleSuccessfullyChanged = "RoleSuccessfullyChanged";
    public const String MobileClientIsOutOfDate = "MobileClientIsOutOfDate";
  }
}

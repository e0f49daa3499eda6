using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using log4net;
using Spring.Context;
using Spring.Context.Support;

namespace CalsaVel.Support
{
  /// <summary>
  /// Helpers for checking Windows ACL rights on directories and for copying directory trees.
  /// </summary>
  public class FileSystemUtils
  {
    /// <summary>
    /// Checks, if a _user has a specific right on a _path.
    /// </summary>
    public bool HasUserRightForDirectory(string _path, WindowsIdentity _identity, FileSystemRights _fileSystemRights)
    {
      var directoryInfo = new DirectoryInfo(_path);
      return HasUserRightForDirectory(directoryInfo, _identity, _fileSystemRights);
    }

    /// <summary>
    /// Checks, if a _user has a specific right on a _path.
    /// </summary>
    public bool HasUserRightForDirectory(DirectoryInfo _directoryInfo, WindowsIdentity _identity, FileSystemRights _fileSystemRights)
    {
      // A user has the right only if one explicit or inherited Allow rule names this exact user
      // SID and covers every requested flag; Deny rules and group membership are not considered.
      AuthorizationRuleCollection acl = GetAuthorizationRulesForDirectory(_directoryInfo);
      return acl.OfType<FileSystemAccessRule>().Any(
        _rule => _rule.IdentityReference.Equals(_identity.User)
          && _rule.AccessControlType == AccessControlType.Allow
          && (_rule.FileSystemRights & _fileSystemRights) == _fileSystemRights);
    }

    /// <summary>
    /// Checks, if any of _groups have a specific right on a _path.
    /// </summary>
    public bool HasUserGroupRightForDirectory(string _path, IdentityReferenceCollection _groups, FileSystemRights _fileSystemRights)
    {
      var directoryInfo = new DirectoryInfo(_path);
      return HasUserGroupRightForDirectory(directoryInfo, _groups, _fileSystemRights);
    }

    /// <summary>
    /// Checks, if any of _groups have a specific right on a _path.
    /// </summary>
    public bool HasUserGroupRightForDirectory(DirectoryInfo _directoryInfo, IdentityReferenceCollection _groups, 
      FileSystemRights _fileSystemRights)
    {
      AuthorizationRuleCollection acl = GetAuthorizationRulesForDirectory(_directoryInfo);
      // Same test as the user overload but matched against the supplied group SIDs, so rights
      // granted only to the user account itself are not found here.
      return acl.OfType<FileSystemAccessRule>().Any(
        _rule => _groups.Contains(_rule.IdentityReference)
          && _rule.AccessControlType == AccessControlType.Allow
          && (_rule.FileSystemRights & _fileSystemRights) == _fileSystemRights);
    }

    private AuthorizationRuleCollection GetAuthorizationRulesForDirectory(DirectoryInfo _directory)
    {
      // Rules are read as SecurityIdentifier so they compare with identity SIDs; both explicit and
      // inherited rules are included.
      return _directory.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
    }

    /// <summary>
    /// Copies a directory.
    /// </summary>
    /// <param name="_src">Source directory.</param>
    /// <param name="_dst">Destination directory.</param>
    public static void CopyDirectory(string _src, string _dst) 
    {   
      // The trailing separator is needed because child paths are built by plain concatenation
      // below.
      if (!_dst.EndsWith(Path.DirectorySeparatorChar.ToString()))
        _dst += Path.DirectorySeparatorChar;
      // Create directory if it does not exist.
      if (!Directory.Exists(_dst))
        Directory.CreateDirectory(_dst);
      // Entries are copied depth first; existing destination files are overwritten, never merged.
      string[] fileEntries = Directory.GetFileSystemEntries(_src);
      foreach (var fsEntry in fileEntries)         
      {
        // Sub-directory
        if (Directory.Exists(fsEntry))
          CopyDirectory(fsEntry, _dst + Path.GetFileName(fsEntry));
        // File
        else
          File.Copy(fsEntry, _dst + Path.GetFileName(fsEntry), true);
      } 
    }   
  }
}

using System;
using System.Configuration;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using log4net;
using Spring.Context;
using Spring.Context.Support;
using Spring.Transaction.Interceptor;
using Spring.Dao;
using System.Xml;
using CalsaVel.Domain;

namespace CalsaVel.Support {
  /// <summary>
  /// Import helpers: archiving and picking import files, custom attribute mapping, log mail and
  /// interface users.
  /// </summary>
  public class ImportUtils {
    private readonly ILog log = LogManager.GetLogger(typeof (ImportUtils));
    private readonly ILog logUser = LogManager.GetLogger("UserLog");

    public CalsaVel.Service.ICustomAttributeManager CustomAttributeManager { get; set; }

    public CalsaVel.Service.ICustomAttributeTemplateManager CustomAttributeTemplateManager { get; set; }
    
    public CalsaVel.Service.ICommunicationManager CommunicationManager { get; set; }
    
    public CalsaVel.Service.IUserManager UserManager { get; set; }

    public IGlobalSettings GlobalSettings { get; set; }

    #region Archive Utils
    /// <summary>
    /// Returns the directory information for the currently used archive directory. 
    /// If no directory containing the current date is available, a new name will 
    /// be generated and the directory will be created.
    /// </summary>
    /// <returns>the directory to be used for file archive</returns>
    public string GetCreateArchiveDirectory() {
      // One folder per minute; files archived in the same minute share it.
      string filename = Path.Combine(ConfigurationManager.AppSettings["archiveDir"], DateTime.Now.ToString("yyyy-MM-dd HH.mm"));
      DirectoryInfo archiveDir = new DirectoryInfo(filename);
      //if the needed directory does not exist, create it...
      if (!archiveDir.Exists)
        archiveDir.Create();

      return filename;
    }

    /// <summary>
    /// Move a given filepath to the archive directory for the current date.
    /// </summary>
    /// <remarks>
    /// Creates all needed directories and paths if necessary.
    /// </remarks>
    public void ArchiveFile(FileInfo _file) {
      string archiveDirectory = GetCreateArchiveDirectory();
      string archiveFile = Path.Combine(archiveDirectory, _file.Name);
      try {
        // MoveTo fails if a file with that name already sits in this minute's folder; the error is
        // only logged.
        _file.MoveTo(archiveFile);
        log.DebugFormat("Archived file '{0}' to '{1}'", _file.Name, archiveDirectory);
      }
      catch(Exception e) {
        log.Error("Could not move the file '" + _file.FullName + "' to the archive directory ('" + archiveDirectory + "'):" + e.Message);
      }
    }

    /// <summary>
    /// A directory that should contain no more files for processing will be provided and
    /// all files left over within this directory will be moved to the archive directory.
    /// This method is normally called from outside after all file processing has been
    /// finished.
    /// </summary>
    public void ArchiveAllFiles(string _directory) {
      DirectoryInfo dir = new DirectoryInfo(_directory);
      if (dir.Exists) {
        FileInfo[] filesInDir = dir.GetFiles("*.*");
        foreach (FileInfo file in filesInDir) {
          ArchiveFile(file);
        }
      }
    }
    #endregion

    /// <summary>
    /// Load the next import file from the configured directory.
    /// </summary>
    /// <returns>the filepath to the import file, if nothing can be loaded, null</returns>
    public FileInfo GetCurrentImportFile() {
      FileInfo res = null;
      // MaxValue as start makes the first non-empty file win; later files replace it only when
      // created earlier.
      DateTime currDateTime = DateTime.MaxValue;

      NameValueCollection appSettings = ConfigurationManager.AppSettings;
      DirectoryInfo importDir = new DirectoryInfo(appSettings["importDir"]);
      if (!importDir.Exists) {
        // Log ERROR on user level, that fits the source import directory is not existing. Cancel the job by this time!
        logUser.Error("Supplied import directory: " + importDir + " was not found! Aborting...");
        return null;
      }

      // Get all files in the directory that fit the Mask
      FileInfo[] importFiles = importDir.GetFiles(appSettings["importFileMask"]);

      //Are there any import files?
      if (importFiles.Length > 0) {
        // Walk over all files in listed directory
        foreach (FileInfo file in importFiles) {
          bool isNewestFile = false;

          // check for dataset within file / or rather: if the file is not empty
          if (file.Length > 0) {
            // set CreationTime as new compare attribute
            DateTime currentFileDate = file.CreationTime;
            // decide, whether file is currently the optimal to use -> if it is older than the last compare attribute, it is indeed the better.
            if (currentFileDate.CompareTo(currDateTime) < 0) {
              isNewestFile = true;
            }
            // if TRUE, then the current sourceFile-element becomes the new best choice for IMPORT
            if (isNewestFile) {
              currDateTime = currentFileDate;
              res = file;
            }
          }
        }
      }
      // Returns the oldest non-empty file, or null if none match.
      return res;

    }

    /// <summary>
    /// Parses the CustomAttribute elements of the given root element
    /// to a key - value hash table.
    /// </summary>
    /// <param name="_root">the 'CustomAttributes' root element of the imported XML</param>
    public Hashtable ParseCustomAttributes(XmlNode _root) {
      Hashtable customAttributes = new Hashtable();

      if (_root.HasChildNodes) {
        for (XmlNode mapper = _root.FirstChild; mapper != null; mapper = mapper.NextSibling) {
          // Each child needs a name attribute; repeated names keep the last value.
          string customAttributeKey = mapper.Attributes["name"].Value;
          string customAttributeValue = mapper.InnerText;

          //Set or overwrite the value for the key
          customAttributes[customAttributeKey] = customAttributeValue;
        }
      }

      return customAttributes;
    }

    /// <summary>
    /// Updates the value of the custom attribute for the currently processed case / task etc.
    /// </summary>
    public void UpdateCustomAttributeValue(Hashtable _customAttributeTemplates, string _key, string _value,
      IList _attributes) {
      // Keys not in the templates table are reported in the user log and skipped.
      CustomAttributeTemplate cat = _customAttributeTemplates[_key] as CustomAttributeTemplate;

      if (cat != null) {
        CustomAttribute cAttibute = null;
        foreach(CustomAttribute attribute in _attributes){
          // Only the first attribute using this template is updated.
          if (attribute.CustomAttributeTemplate.Equals(cat)) {
            cAttibute = attribute;
            break;
          }
        }
        //no attribute found with the attribute template: create new one
        if (cAttibute == null) {
          cAttibute = CustomAttributeManager.CreateCustomAttributeByCustomAttributeTemplate(cat);
          _attributes.Add(cAttibute);
        }

        cAttibute.Value = _value;
      }
      else {
        logUser.Error("No custom attribute configured for '" + _key + "'. Value cannot be imported. Please check your CustomAttributeConfig.xml.");
      }
    }

    public void InitializeCustomAttributeTemplatesFromXml(string _customAttributeOwner, Mandator _mandator, Hashtable _templates) {
      // By default the element searched for is the lowercase owner name.
      InitializeCustomAttributeTemplatesFromXml(_customAttributeOwner, _customAttributeOwner.ToLower(), _mandator, _templates);
    }

    public void InitializeCustomAttributeTemplatesFromXml(string _customAttributeOwner, string _readToElement, Mandator _mandator, Hashtable _templates) {
      log.Info("Initializing Custom Attributes...");
      
      FileStream fs = null;
      XmlTextReader textReader = null;
      try {
        //Read XmlFile with CustomAttributes
        string fileName;
        if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["customAttributeConfigFilePath"]))
          fileName = ConfigurationManager.AppSettings["customAttributeConfigFilePath"];
        else
          fileName = "CustomAttributeConfig.xml";

        // A relative name is resolved against the current working directory.
        fs = new FileStream(fileName, FileMode.Open);
        textReader = new XmlTextReader(fs);
        textReader.XmlResolver = null;

        // If the element is not found, no templates are loaded and no error is raised.
        if (textReader.ReadToFollowing(_readToElement)) {
          LoadCustomAttributeTemplates(textReader, _customAttributeOwner, _mandator, _templates);
        }
        fs.Close();
        textReader.Close();
      }
      catch(Exception e) {
        logUser.Error("Error reading CustomAttributeConfig.xml: " + e.Message);
        throw;
      }
      finally {
        if (fs != null)
          fs.Close();
        if (textReader != null)
          textReader.Close();
      }
      log.Info("Custom Attributes initialized...");
    }

    private void LoadCustomAttributeTemplates(XmlReader _xmlReader, string _ownerClass, Mandator _mandator, Hashtable _templates) {
      XmlReader nodeReader = _xmlReader.ReadSubtree();
      XmlDocument doc = new XmlDocument();
      doc.Load(nodeReader);
      XmlNode root = doc.FirstChild;

      if (root.HasChildNodes) {
        for (XmlNode mapper = root.FirstChild; mapper != null; mapper = mapper.NextSibling) {
          string key = mapper.Attributes["name"].Value;
          string boCustomAttributeTemplateId = mapper.InnerText;

          CustomAttributeTemplate cat = GetCustomAttributeTemplate(boCustomAttributeTemplateId, _ownerClass, _mandator);
          // Keys are owner and name joined with an underscore; the first entry for a key wins.
          if (!_templates.ContainsKey(_ownerClass + "_" + key)) {
            _templates.Add(_ownerClass + "_" + key, cat);
          }
        }
      }
      else {
        log.Info("No custom attributes defined for ownerClass: " + _ownerClass);
      }
    }

    private CustomAttributeTemplate GetCustomAttributeTemplate(string _boCustomAttributeTemplateId, string _ownerClass, Mandator _mandator) {
      try {
        return CustomAttributeTemplateManager.GetCustomAttributeTemplateByFilter(_ownerClass, _boCustomAttributeTemplateId, _mandator);
      }
      catch (Exception) {
        // If not available, we assume the CustomAttribute was changed
        Exception ex = new Exception("Could not find " + _ownerClass + " custom attribute " + _boCustomAttributeTemplateId + "!");
        // The original exception is dropped; only the owner and template id reach the caller.
        throw ex;
      }
    }

    public void SendLogEmail ()
    {
      NameValueCollection appSettings = ConfigurationManager.AppSettings;

      string mailBody = string.Empty;
      
      string emailFrom = appSettings["from"];
      string emailTo = appSettings["to"];
      string emailCc = appSettings["cc"];
      string emailBcc = appSettings["bcc"];
      string emailSubject = appSettings["subject"];
      string emailBodyPrefix = appSettings["mailBodyPrefix"];
      string emailBodySuffix = appSettings["mailBodySuffix"];
      string logFilePath = appSettings["logFilePath"];

      string logFileContent = GetLogFileContent(logFilePath);

      if (!string.IsNullOrEmpty (logFileContent))
      {
        // The prefix setting is a format string whose {0} receives the current time.
        mailBody += string.Format(emailBodyPrefix, DateTime.Now);
        mailBody += logFileContent;
        mailBody += string.Format(emailBodySuffix, string.Empty);

        // New lines become br tags so the log text keeps its lines in an HTML mail.
        mailBody = HtmlParserUtils.ReplaceNewLineByBrTag(mailBody);

        try
        {
          // Sending failures are logged, not rethrown.
          CommunicationManager.SendFreeFormNotification(CommunicationType.Email, emailFrom, emailTo, emailCc, emailBcc, emailSubject, mailBody, new ArrayList());
        }
        catch(Exception ex)
        {
          log.Error("Could not send email with subject = '" + emailSubject + "' to = '" + emailTo + "'.", ex);
        }
      }
      else
      {
        log.Info("The log file is either empty or it could not be read: " + logFilePath);
      }
    }

    /// <summary>
    /// Gets a unique user from the supplied login name.
    /// </summary>
    /// <param name="_loginName"></param>
    /// <returns>the unique user found by that name</returns>
    public User GetInterfaceUser(string _loginName) {
      User u;
      try {
        // A missing user is signalled by EmptyResultDataAccessException, which triggers creation
        // below.
        u = UserManager.GetUserByLoginName(_loginName);
        log.DebugFormat("Found \"{0}\".", _loginName);
      }
      catch (EmptyResultDataAccessException) {
        log.DebugFormat("\"{0}\" is not found and will be created.", _loginName);
        //create the user
        u = new User();
        // Interface users are created active and without any mail notifications.
        u.emailNotification = false;
        u.escalationEmails = false;
        u.status = (int)Status.Active;
        u.locale = GlobalSettings.defaultLocale;
        u.loginName = _loginName;
        u.lastName = "1stAnswer Interface User";
        u.country = GlobalSettings.defaultLocale.country;
        u.boUserId = _loginName;
        //save
        UserManager.SaveUser(u);
      }
      return u;
    }

    /// <summary>
    /// Gets the contents of a log file specified by the supplied _logFilePath as a string.
    /// </summary>
    private string GetLogFileContent (string _logFilePath)
    {
      string logFileContent = string.Empty;

      try
      {
      
        // get original log file
        FileInfo currentLogFileInformation = new FileInfo (_logFilePath);
        
        if (currentLogFileInformation.Exists)
        {          
          //copy log file to temp file
          string logFileCopyName = "DataTransfer-Temp-" + Guid.NewGuid() + ".log";
          // Reading a uniquely named copy avoids conflicts with the logger still holding the
          // original open.
          string logFileCopyPath = Path.Combine(Convert.ToString(currentLogFileInformation.DirectoryName), logFileCopyName);

          currentLogFileInformation.CopyTo(logFileCopyPath, true);          
          FileInfo logFileCopy = new FileInfo(logFileCopyPath);
	
          //read log file
          StreamReader tempReader = null;
          try 
          {
            tempReader = logFileCopy.OpenText ();
            logFileContent += tempReader.ReadToEnd();
          } 
          finally 
          {
            if (tempReader != null) 
            {
              tempReader.Close();
            }
          }

          //delete temp file
          try
          {
            logFileCopy.Delete ();
          }
          catch (Exception ex)
          {
            log.Error(ex.Message, ex);
          }
        }
      }
      catch (Exception ex)
      {
        log.Error("Failed to get the contents of the log file '" + _logFilePath + "'.", ex);
      }
      
      // Returns an empty string on any failure, which the caller treats as nothing to send.
      return logFileContent;
    }
  }
}

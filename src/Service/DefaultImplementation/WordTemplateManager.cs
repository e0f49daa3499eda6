/*
 * Manages document templates, which exist both as database records, reached through the DAO, and
 * as files in the WordTemplatePath directory of the current user's mandator. The mandator-scoped
 * operations read that mandator from the user context, so their results depend on the logged-in
 * role. Before a template file is written or its existence is tested, the caller's file name is
 * combined with the template path and checked with IsInsideFolder. GetUnassignedWordTemplates
 * compares the folder's files against stored records, and search results are cut down to templates
 * whose file exists. The rights check asks FileSystemUtils for user permissions on the folder and
 * then group permissions.
 */
using System;
using System.Data;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using CalsaVel.Data.Persistence;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Dao;
using log4net;
using System.Collections;
using System.Configuration;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Implementation of IWordTemplateManager.
	/// </summary>
	public class WordTemplateManager : IWordTemplateManager
	{
		#region Spring Variables

		private IWordTemplateDAO wordTemplateDAO;
		public IWordTemplateDAO WordTemplateDAO
		{
			set { wordTemplateDAO = value; }
		}

		private WordTemplateProcessor wordTemplateProcessor;
		public WordTemplateProcessor WordTemplateProcessor
		{
			set { wordTemplateProcessor = value; }
		}

		private IUserContextManager userContextManager;
		public IUserContextManager UserContextManager
		{
			set { userContextManager = value; }
		}

        private FileSystemUtils fileSystemUtils;
        public FileSystemUtils FileSystemUtils
        {
            set { fileSystemUtils = value; }
        }
		#endregion Spring Variables

		public WordTemplate GetWordTemplateById(long _wordTemplateId)
		{
			return wordTemplateDAO.LoadWordTemplateById(_wordTemplateId);
		}

		/// <summary>
		/// Filtered by the current mandator as well as the owner class.
		/// </summary>
		public IList GetAllTemplatesByOwnerClass(string _ownerClass)
		{
			return wordTemplateDAO.LoadAllTemplatesByOwnerClass(_ownerClass, userContextManager.CurrentUser.currentRole.mandator);
		}

		public WordTemplate GetWordTemplateByFileName(string _fileName)
		{
			try
			{
				// A missing template yields null instead of an EmptyResultDataAccessException, so
				// callers must check for null.
				return wordTemplateDAO.LoadTemplateByFileName(_fileName, userContextManager.CurrentUser.currentRole.mandator);
			}
			catch (EmptyResultDataAccessException)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches all WordTemplates assigned to Mandator.
		/// Then iterates through all Files in WordTemplatePath.
		/// Only files not already in List are added.
		/// </summary>
		public IList GetUnassignedWordTemplates()
		{
			Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
			IList newTemplates = new ArrayList();

			// These are the records already in the database for this mandator; files matching them
			// are left out of the result.
			IList assignedTemplates = wordTemplateDAO.LoadAllTemplatesByMandator(mandator);
       
			// A path that is empty or missing gives an empty list and a warning, not an exception.
			if (!string.IsNullOrEmpty(mandator.WordTemplatePath) && Directory.Exists(mandator.WordTemplatePath))
			{
                DirectoryInfo directoryInfo = new DirectoryInfo(mandator.WordTemplatePath);

                // Only the top directory is searched. A pattern with a three-letter extension like
                // this also matches longer extensions that begin with "xml".
                FileInfo[] templates = directoryInfo.GetFiles("*.xml");
				newTemplates = FindUnassignedTemplates(templates, assignedTemplates);
			}
			else
			{
				log.Warn("Word template directory " + mandator.WordTemplatePath +
				         " does not exist!");
			}

			return newTemplates;
		}

		public DataTable GetAllAvailableTemplatesByOwnerClassAndSearchTerm(string _ownerClass, string _searchTerm)
		{
			DataTable dataTable = wordTemplateDAO.LoadAllTemplatesByOwnerClassAndSearchTerm(_ownerClass, userContextManager.CurrentUser.currentRole.mandator, _searchTerm);

			// Walks the rows from last to first, so removing a row does not shift the rows still
			// to be checked; with three rows it visits indexes 2, 1, 0.
			for (int i = dataTable.Rows.Count; i > 0; i--)
			{
				DataRow dataRow = dataTable.Rows[i - 1];

				// CheckTemplateExists throws ConfigurationErrorsException when the mandator has no
				// template path, so this method throws too whenever the query returned at least
				// one row.
				if(! CheckTemplateExists( dataRow["fileName"].ToString() ) )
				{
					dataTable.Rows.Remove(dataRow);
				}
			}

			return dataTable;
		}

		public void SaveWordTemplate(WordTemplate _wordTemplate)
		{
			wordTemplateDAO.SaveWordTemplate(_wordTemplate);
		}

		/// <summary>
		/// Writes only the file; the database record is stored separately through SaveWordTemplate.
		/// </summary>
		public void SaveWordTemplateFile(WordDocumentCache _doc)
		{
			Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;

			if (!string.IsNullOrEmpty(mandator.WordTemplatePath))
			{
				// Path.Combine returns the file name itself when it is rooted, and GetFullPath
				// inside IsInsideFolder resolves ".." parts. The next check therefore rejects
				// names such as "..\other.xml".
				string filePath = Path.Combine(mandator.WordTemplatePath, _doc.Filename);

				if (!IsInsideFolder(mandator.WordTemplatePath, filePath))
				{
					throw new ArgumentException("Invalid template file name: " + _doc.Filename);
				}

				// FileMode.Create replaces any existing file of the same name.
				using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
				{
					// Writes the first Size bytes of Content; Size must not exceed the length of
					// Content, or Write throws.
					stream.Write(_doc.Content, 0, _doc.Size);
					stream.Close();
				}
			}
			else
			{
				throw new ConfigurationErrorsException(
					"No wordTemplatePath configured for current mandator!");
			}
		}

		/// <summary>
		/// Removes only the database record; the template file stays in the folder.
		/// </summary>
		public void DeleteWordTemplate(WordTemplate _wordTemplate)
		{
			wordTemplateDAO.DeleteWordTemplate(_wordTemplate);
		}

		public void DeleteWordTemplateById(long _wordTemplateID)
		{
			// The record is loaded first so the DAO delete receives an entity; as with
			// DeleteWordTemplate, the file itself is left in place.
			WordTemplate wordTemplate = wordTemplateDAO.LoadWordTemplateById(_wordTemplateID);
			wordTemplateDAO.DeleteWordTemplate(wordTemplate);
		}

		/// <summary>
		/// Gets the parsed response from the template as byte array.
		/// </summary>
		public byte[] GetParsedTemplateAsByteArray(FileInfo _fileInfo, object _dataObject, string _ownerClass)
		{
			// The FileInfo is passed on as given, and the parsed text is returned as UTF-8 bytes.
			string responseFromTemplate = wordTemplateProcessor.ParseWordTemplate(_fileInfo, _dataObject, _ownerClass);
			return Encoding.UTF8.GetBytes(responseFromTemplate);
		}

		/// <summary>
		/// Returns false both for a missing file and for a name that resolves outside the template
		/// folder, e.g. "..\x.xml"; it throws only when no path is configured.
		/// </summary>
		public bool CheckTemplateExists(string _fileName)
		{
			bool exists = false;
			Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;

			if (!string.IsNullOrEmpty(mandator.WordTemplatePath))
			{
				string templateFilename = Path.Combine(mandator.WordTemplatePath, _fileName);

				if (IsInsideFolder(mandator.WordTemplatePath, templateFilename) && File.Exists(templateFilename))
				{
					exists = true;
				}
			}
			else
			{
				throw new ConfigurationErrorsException(
					"No wordTemplatePath configured for current mandator!");
			}

			return exists;
		}

		public bool CheckTemplatePathExists()
		{
			Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
			string wordTemplatePath = mandator.WordTemplatePath;

			// Directory.Exists returns false for a null or empty path, so an unconfigured mandator
			// ends up in the error log here instead of throwing.
			if (Directory.Exists(wordTemplatePath)) return true;

			log.ErrorFormat("Document template path ('{0}') not configured right (mandator: {1})!", wordTemplatePath, mandator.Id);

			return false;
		}

		/// <summary>
		/// Returns true only when all four rights (read, write data, modify, delete) are found on
		/// the template folder. Each right is checked first for the Windows identity running the
		/// process and, only if missing, for that identity's groups. For example, Read granted to
		/// the user and the other three to one of its groups gives true. The identity is the
		/// Windows account, not the application user from the user context.
		/// </summary>
		public bool CheckExecutingUserHasRequiredFileSystemRights()
        {
            bool hasReadRights = false;
            bool hasCreateRights = false;
            bool hasModifyRights = false;
            bool hasDeleteRights = false;

            string wordTemplatePath = userContextManager.CurrentUser.currentRole.mandator.WordTemplatePath;
            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();

            // With no such directory or no identity, all flags stay false and the result is false,
            // with no log entry.
            if (Directory.Exists(wordTemplatePath) && currentUser != null)
            {
                IdentityReferenceCollection userGroups = currentUser.Groups;

                // Check user rights
                hasReadRights = fileSystemUtils.HasUserRightForDirectory(wordTemplatePath, currentUser, FileSystemRights.Read);
                hasCreateRights = fileSystemUtils.HasUserRightForDirectory(wordTemplatePath, currentUser, FileSystemRights.WriteData);
                hasModifyRights = fileSystemUtils.HasUserRightForDirectory(wordTemplatePath, currentUser, FileSystemRights.Modify);
                hasDeleteRights = fileSystemUtils.HasUserRightForDirectory(wordTemplatePath, currentUser, FileSystemRights.Delete);

                // Check user group rights
                if (userGroups != null)
                {
                    if (!hasReadRights)
                        hasReadRights = fileSystemUtils.HasUserGroupRightForDirectory(wordTemplatePath, userGroups, FileSystemRights.Read);

                    if (!hasCreateRights)
                        hasCreateRights = fileSystemUtils.HasUserGroupRightForDirectory(wordTemplatePath, userGroups, FileSystemRights.WriteData);

                    if (!hasModifyRights)
                        hasModifyRights = fileSystemUtils.HasUserGroupRightForDirectory(wordTemplatePath, userGroups, FileSystemRights.Modify);

                    if (!hasDeleteRights)
                        hasDeleteRights = fileSystemUtils.HasUserGroupRightForDirectory(wordTemplatePath, userGroups, FileSystemRights.Delete);
                }

                // Written at debug level, and only after the checks ran.
                log.DebugFormat("User {0} has following rights for directory: {1} \n   FileSystemRight.Read: {2}, FileSystemRight.Create: {3},\n   FileSystemRight.Modify: {4}, FileSystemRight.Delete: {5}",
                    currentUser.Name,
                    wordTemplatePath,
                    hasReadRights,
                    hasCreateRights,
                    hasModifyRights,
                    hasDeleteRights);
            }

            if (hasReadRights && hasCreateRights && hasModifyRights && hasDeleteRights)
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Compares every file against every record, ignoring case, so "Offer.xml" on disk matches
		/// a record named "offer.xml". Each unmatched file becomes an unsaved placeholder template.
		/// </summary>
		private IList FindUnassignedTemplates(FileInfo[] _templates, IList _assignedTemplates)
		{
			IList unassignedTemplates = new ArrayList();
			bool wordTemplateExistsInDB;

			foreach (FileInfo templateFileInfo in _templates)
			{
				wordTemplateExistsInDB = false;

				foreach (WordTemplate wordTemplate in _assignedTemplates)
				{
					if (wordTemplate.FileName.Equals(templateFileInfo.Name, StringComparison.OrdinalIgnoreCase))
					{
						wordTemplateExistsInDB = true;
						break;
					}
				}

				if (!wordTemplateExistsInDB)
				{
					unassignedTemplates.Add(CreateWordTemplateDummy(templateFileInfo.Name));
				}
			}

			return unassignedTemplates;
		}

		/// <summary>
		/// Builds a template object with Id 0, the given file name and the current mandator; it is
		/// not saved here.
		/// </summary>
		public WordTemplate CreateWordTemplateDummy(string _filename)
		{
			WordTemplate result = new WordTemplate();
			result.Id = 0;
			result.FileName = _filename;
			result.Mandator = userContextManager.CurrentUser.currentRole.mandator;

			return result;
		}

		/// <summary>
		/// Resolves both paths to full paths and tests whether the path starts with the folder. A
		/// separator is appended first, so folder "C:\T" does not accept "C:\T2\a.xml"; the
		/// comparison ignores case.
		/// </summary>
		private static bool IsInsideFolder(string _folder, string _path)
		{
			string folder = Path.GetFullPath(_folder);
			if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				folder += Path.DirectorySeparatorChar;
			}
			return Path.GetFullPath(_path).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
		}

		private readonly ILog log = LogManager.GetLogger(typeof(WordTemplateManager));
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls;
using log4net;
using log4net.Appender;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Returns a list of log files from the CalsaVel's log repositories.
    /// </summary>
    public class LogFileManager : ILogFileManager
    {
        /// <summary>
        /// Extracts the locations of log files from repository's appender definitions and
        /// reads the log files from these locations.
        /// </summary>
        /// <returns>An IList instance containing the log files</returns>
        public IList GetLogFiles()
        {
            ArrayList tmp_logFiles = new ArrayList();

            foreach (log4net.Repository.ILoggerRepository tmp_repository in LogManager.GetAllRepositories())
            {
                // Only the first appender of each repository is used. The cast fails if it is not
                // a RollingFileAppender.
                if (tmp_repository.GetAppenders() != null && tmp_repository.GetAppenders().Length > 0)
                {
                    RollingFileAppender tmp_appender = (RollingFileAppender)tmp_repository.GetAppenders().GetValue(0);
                    string tmp_directory = ((FileAppender)tmp_appender).File;
                    string tmp_filename = Path.GetFileName(tmp_directory);
                    if (tmp_filename != null)
                    {
                        // Replace removes every occurrence of the file name, not just the trailing
                        // one. For example, "logs/app.log/app.log" becomes "logs//".
                        tmp_directory = tmp_directory.Replace(tmp_filename, String.Empty);
                    }

                    DirectoryInfo directory = new DirectoryInfo(tmp_directory);
                    if (directory.Exists)
                    {
                        foreach (FileInfo tmp_file in directory.GetFiles())
                        {
                            // FileInfo has no value equality, so this check does not remove the
                            // same file found through two repositories.
                            if (!tmp_logFiles.Contains(tmp_file))
                            {
                                tmp_logFiles.Add(tmp_file);
                            }
                        }
                    }
                }
            }

            return tmp_logFiles;
        }

        /// <summary>
        /// Searches the list of log files.
        /// </summary>
        /// <param name="_sortExpression">Sorting expression</param>
        /// <param name="_sortDirection">Sort direction</param>
        /// <param name="_searchExpression">Search expression</param>
        /// <returns>An IList instance containing the search result log files.</returns>
        public IList SearchLogFiles(string _sortExpression, SortDirection _sortDirection, string _searchExpression)
        {
            IList tmp_logFiles = GetLogFiles();

            IList tmp_returnValue = null;
            if (tmp_logFiles != null)
            {
                // A null search expression throws here. An empty one matches every file.
                IEnumerable<FileInfo> tmp_result = tmp_logFiles.Cast<FileInfo>().Where(list => list.Name.ToLower().Contains(_searchExpression.ToLower()));

                if (_sortDirection == SortDirection.Ascending)
                {
                    // The sort key is read by reflection on FileInfo, so _sortExpression must be a
                    // public property path such as "Name" or "Directory.Name".
                    tmp_result = tmp_result.OrderBy(_resultSet => GetPropertyValue(_resultSet, _sortExpression));
                }
                else
                {
                    tmp_result = tmp_result.OrderByDescending(_resultSet => GetPropertyValue(_resultSet, _sortExpression));
                }

                tmp_returnValue = tmp_result.ToList();
            }

            return tmp_returnValue;
        }

        /// <summary>
        /// Retrieves the value of an object's property specified via a property name.
        /// </summary>
        /// <param name="_obj">Object instance</param>
        /// <param name="_name">Property's name</param>
        /// <returns>Property's value</returns>
        private static object GetPropertyValue(object _obj, string _name)
        {
            // A null object anywhere along the path yields null instead of throwing.
            object tmp_propertyValue = null;

            if (_obj != null)
            {
                if (_name.Contains("."))
                {
                    string[] tmp_nameParts = _name.Split(new[] { '.' });
                    string tmp_thisLevelName = tmp_nameParts[0];
                    // Removes the first segment and its dot. For example, "Directory.Name" becomes
                    // "Name" for the next level.
                    string tmp_nextLevelNames = _name.Remove(0, tmp_thisLevelName.Length + 1);

                    Type tmp_type = _obj.GetType();
                    PropertyInfo tmp_info = tmp_type.GetProperty(tmp_thisLevelName);

                    // GetProperty returns null for an unknown name, which then fails here.
                    object tmp_object = tmp_info.GetValue(_obj, null);

                    tmp_propertyValue = GetPropertyValue(tmp_object, tmp_nextLevelNames);
                }
                else
                {
                    Type tmp_type = _obj.GetType();
                    PropertyInfo tmp_info = tmp_type.GetProperty(_name);
                    tmp_propertyValue = tmp_info.GetValue(_obj, null);
                }
            }

            return tmp_propertyValue;
        }
    }
}

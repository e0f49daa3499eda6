/*
 * Declares access to log files: listing them, or searching with a text expression, a sort
 * expression and the WebForms SortDirection.
 */
using System.Collections;
using System.Web.UI.WebControls;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for LogFileManager.
    /// </summary>
    public interface ILogFileManager
    {
        IList GetLogFiles();

        IList SearchLogFiles(string _sortExpression, SortDirection _sortDirection, string _searchExpression);

    }
}

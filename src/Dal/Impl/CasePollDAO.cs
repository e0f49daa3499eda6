/*
 * Saves case polls, lists the polls of a case, and builds the raw-data export of polls. The export
 * joins each poll to its case, category and poll definition. It also joins each of its ten answer
 * slots to tbPollAnswer and filters by categories, mandator, private setting and the poll's date.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CasePollDAO : AbstractDAO, ICasePollDAO
    {
        public void Save(CasePoll _casePoll)
        {
            SaveObject(_casePoll);
        }

        public IList LoadCasePollsByCase(Case _case)
        {
            return LoadCollection<CasePoll>("SELECT * FROM tbCasePoll WHERE tbSupportCase_ID = @p0 ORDER BY dateCreated, tbCasePoll_ID", _case);
        }

        /// <summary>
        /// The polls of the cases of the categories, mandator and period (by the poll's date),
        /// private cases only when asked for: the case, the poll's name and comment, and the text
        /// and value of each answer (answer01..answer10, value01..value10).
        /// </summary>
        public DataTable LoadPollDataForRawExport(SupportCategory _activeSupportCategory, IList _currentAndSubCategoryList, bool _showPrivate, DateTime _startDate, DateTime _endDate,
                                                  string _sortColumn, string _sortOrder, Mandator _mandator)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryList, _mandator, _showPrivate).Period("cp.dateCreated", _startDate, _endDate);
            string columns = "c.boSupportCaseId, c.problemTitle, c.tbSupportCategory_ID, sc.boSupportCategoryId, cp.tbCasePoll_ID, cp.dateCreated, p.name AS pollName, cp.comment";
            string joins = string.Empty;
            // Builds the ten answer joins and columns in one pass. For i = 3, n is "03", which
            // adds "a03.text AS answer03, a03.value AS value03" and a join of tbPollAnswer as a03
            // on cp.tbPollAnswer03_ID. The two-digit format has to match those column names.
            for (int i = 1; i <= 10; i++)
            {
                string n = i.ToString("00");
                columns += ", a" + n + ".text AS answer" + n + ", a" + n + ".value AS value" + n;
                // LEFT JOIN, so an empty answer slot gives NULL text and value without dropping
                // the poll row.
                joins += " LEFT JOIN tbPollAnswer a" + n + " ON a" + n + ".tbPollAnswer_ID = cp.tbPollAnswer" + n + "_ID";
            }
            string sql = "SELECT " + columns + " FROM tbCasePoll cp JOIN tbSupportCase c ON c.tbSupportCase_ID = cp.tbSupportCase_ID"
                         + " JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID LEFT JOIN tbPoll p ON p.tbPoll_ID = cp.tbPoll_ID" + joins + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }
    }
}

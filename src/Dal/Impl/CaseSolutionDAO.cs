/*
 * Loads and saves case solutions, lists a case's solutions by creation date, and builds a raw
 * export of solutions joined to their case, category and user. The export collects its conditions
 * and bound values together in a CaseQueryFilter, then wraps the joined query so it can be sorted
 * by any output column.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseSolutionDAO : AbstractDAO, ICaseSolutionDAO
    {
        public CaseSolution LoadById(long _id)
        {
            return LoadById<CaseSolution>(_id);
        }

        public IList LoadCaseSolutionsByCase(Case _case)
        {
            return LoadCollection<CaseSolution>("SELECT * FROM tbCaseSolution WHERE tbSupportCase_ID = @p0 ORDER BY dateCreated", _case);
        }

        public void Save(CaseSolution _caseSolution)
        {
            SaveObject(_caseSolution);
        }

        /// <summary>
        /// The solutions of the period (by the solution's date) of the cases of the categories and
        /// mandator.
        /// </summary>
        public DataTable GetRawDataExport(SupportCategory _supportCategory, IList _currentAndSubCategoryList, bool _privateCases, DateTime _startDate, DateTime _endDate,
                                          string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            // Parameter numbers follow call order. With a category list and a mandator, the id
            // array is @p0, the mandator @p1, the start @p2 and the end @p3; a null list shifts
            // each of these down by one. The period is taken on the solution's date, not the
            // case's.
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryList, _mandator, _privateCases).Period("s.dateCreated", _startDate, _endDate);
            string sql = "SELECT c.boSupportCaseId, c.problemTitle, c.tbSupportCategory_ID, sc.boSupportCategoryId, s.tbCaseSolution_ID, s.boCaseSolutionId, s.dateCreated, s.solutionText, s.sendToCustomer,"
                         + " u.loginName, u.firstName, u.lastName FROM tbCaseSolution s JOIN tbSupportCase c ON c.tbSupportCase_ID = s.tbSupportCase_ID"
                         + " JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID LEFT JOIN tbUser u ON u.tbUser_ID = s.tbUser_ID" + filter.Where;
            // With a top of 0 no LIMIT is added; a sort column that is not usable falls back to
            // dateCreated, which is the solution's date in the wrapped query.
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }
    }
}

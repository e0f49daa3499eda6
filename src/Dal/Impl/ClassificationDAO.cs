/*
 * Loads, saves and deletes classifications. It lists them either by type and mandator in bo id
 * order, or through a filtered, sortable query that can also include classifications with no
 * mandator.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ClassificationDAO : AbstractDAO, IClassificationDAO
    {
        public Classification LoadClassificationById(long _id)
        {
            return LoadById<Classification>(_id);
        }

        /// <summary>
        /// The classifications of the mandator (and, with _includeGeneric, those of no mandator),
        /// of the type when one is given, other than the given classification.
        /// </summary>
        public IList LoadClassificationByType(Classification _classification, string _classificationType, Mandator _mandator, string _sortColumn, string _sortDirection, bool _includeGeneric)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The mandator is always @p0. With _includeGeneric the condition becomes
            // (tbMandator_ID = @p0 OR tbMandator_ID IS NULL), and the parentheses keep the OR
            // apart from the conditions ANDed after it.
            filter.Add("(tbMandator_ID = " + filter.P(_mandator) + (_includeGeneric ? " OR tbMandator_ID IS NULL)" : ")"));
            if (_classificationType != null) filter.Add("classificationType = " + filter.P(_classificationType));
            if (_classification != null) filter.Add("tbClassification_ID <> " + filter.P(_classification.Id));
            // The table is not wrapped, so OrderBy can only name tbClassification columns. For
            // example, "classificationType desc" gives ORDER BY classificationType DESC, and a
            // null or unusable column gives boClassificationId ASC.
            return LoadCollection<Classification>("SELECT * FROM tbClassification" + filter.Where + CaseQueryFilter.OrderBy(_sortColumn, _sortDirection, "boClassificationId"), filter.Values);
        }

        public IList LoadClassificationByType(string _classificationType, Mandator _mandator)
        {
            return LoadCollection<Classification>("SELECT * FROM tbClassification WHERE classificationType = @p0 AND tbMandator_ID = @p1 ORDER BY boClassificationId", _classificationType, _mandator);
        }

        public void DeleteClassification(Classification _classification)
        {
            DeleteObject(_classification);
        }

        public void SaveClassification(Classification _classification)
        {
            SaveObject(_classification);
        }
    }
}

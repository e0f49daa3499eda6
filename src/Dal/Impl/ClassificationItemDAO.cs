/*
 * Loads, saves and deletes classification items and manages their per-locale descriptions, which
 * live in tbDescription and are tied to items only through rows of
 * tbClassificationItemDescription. Reads join through that mapping table. Writes save a
 * description and its mapping row in separate calls, and deletes remove mapping rows and
 * description rows separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Classification items and their descriptions, linked by the relation table
    /// tbClassificationItemDescription.
    /// </summary>
    public class ClassificationItemDAO : AbstractDAO, IClassificationItemDAO
    {
        private const string DESCRIPTIONS = "SELECT d.* FROM tbDescription d JOIN tbClassificationItemDescription m ON m.tbDescription_ID = d.tbDescription_ID WHERE m.tbClassificationItem_ID = @p0";

        public ClassificationItem LoadById(long _id)
        {
            return LoadById<ClassificationItem>(_id);
        }

        public IList LoadAllClassificationItems()
        {
            return LoadCollection<ClassificationItem>("SELECT * FROM tbClassificationItem ORDER BY tbClassificationItem_ID");
        }

        public IList LoadClassificationItemsByClassification(Classification _classification)
        {
            return LoadCollection<ClassificationItem>("SELECT * FROM tbClassificationItem WHERE tbClassification_ID = @p0 ORDER BY boClassificationItemId", _classification);
        }

        public Description LoadClassificationItemDescription(ClassificationItem _classificationItem, Locale _locale)
        {
            // Appends the locale as @p1 to pick one item's description in one language.
            return LoadSingle<Description>(DESCRIPTIONS + " AND d.tbLocale_ID = @p1", _classificationItem, _locale);
        }

        public DataTable LoadAllClassificationItemDescriptions()
        {
            // Returns every mapped description with its locale's bo id and item id, for all items
            // at once; the inner joins drop mappings whose description or locale row is missing.
            return Query("SELECT l.boLocaleId, m.tbClassificationItem_ID, d.description FROM tbClassificationItemDescription m JOIN tbDescription d ON d.tbDescription_ID = m.tbDescription_ID"
                         + " JOIN tbLocale l ON l.tbLocale_ID = d.tbLocale_ID");
        }

        public IList LoadClassificationItemDescriptions(ClassificationItem _classificationItem)
        {
            return LoadCollection<Description>(DESCRIPTIONS, _classificationItem);
        }

        public void DeleteClassificationItemDescriptionMapping(ClassificationItem _classificationItem)
        {
            // Removes only the item's mapping rows; the description rows stay until
            // DeleteClassificationItemDescriptions removes them.
            Execute("DELETE FROM tbClassificationItemDescription WHERE tbClassificationItem_ID = @p0", _classificationItem);
        }

        public void DeleteClassificationItemDescriptions(IList _descriptions)
        {
            // CaseQueryFilter.Ids turns the descriptions into an id array, and a null list gives
            // an empty array. ANY over an empty array matches no row, so nothing is deleted.
            Execute("DELETE FROM tbDescription WHERE tbDescription_ID = ANY(@p0)", CaseQueryFilter.Ids(_descriptions));
        }

        public void DeleteClassificationItem(ClassificationItem _classificationItem)
        {
            DeleteObject(_classificationItem);
        }

        /// <summary>
        /// The items of the classification with their description in the locale (NULL where there is
        /// none).
        /// </summary>
        public DataTable LoadClassificationItemsWithDescriptionByClassification(Classification _classification, Locale _locale, string _sortColumn, string _sortOrder)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The string is built left to right, so P is called for the locale first: the locale
            // is @p0 and the classification @p1. The locale is in the inner join, so items with no
            // description in that language still show, with NULL description columns.
            string sql = "SELECT i.tbClassificationItem_ID, i.boClassificationItemId, i.tbClassification_ID, d.tbDescription_ID, d.description FROM tbClassificationItem i"
                         + " LEFT JOIN (tbClassificationItemDescription m JOIN tbDescription d ON d.tbDescription_ID = m.tbDescription_ID AND d.tbLocale_ID = " + filter.P(_locale) + ")"
                         + " ON m.tbClassificationItem_ID = i.tbClassificationItem_ID WHERE i.tbClassification_ID = " + filter.P(_classification);
            // The default sort is the item's bo id, and Sorted adds no LIMIT for a top of 0.
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "boClassificationItemId", 0), filter.Values);
        }

        public void SaveClassificationItemDescription(Description _description)
        {
            SaveObject(_description);
        }

        public void SaveClassificationItemDescriptionMapping(ClassificationItem _classificationItem, Description _description)
        {
            // Each call inserts one mapping row, with the item bound as @p0 and the description as
            // @p1.
            Execute("INSERT INTO tbClassificationItemDescription (tbClassificationItem_ID, tbDescription_ID) VALUES (@p0, @p1)", _classificationItem, _description);
        }

        public void SaveClassificationItem(ClassificationItem _classificationItem)
        {
            SaveObject(_classificationItem);
        }

        public ClassificationItem LoadClassificationItemByBoIdAndClassification(String _boId, Classification _classification)
        {
            throw new NotSupportedException();
        }

        public int CheckIfClassificationItemExistsByBoIdAndClassification(String _boId, Classification _classification)
        {
            throw new NotSupportedException();
        }

        public List<ClassificationItem> GetClassificationItemsByClassificationType(string _classificationType, Mandator _mandator)
        {
            // Items are matched through their classification's type and mandator and ordered by
            // item bo id.
            IList items = LoadCollection<ClassificationItem>("SELECT i.* FROM tbClassificationItem i JOIN tbClassification c ON c.tbClassification_ID = i.tbClassification_ID"
                                                             + " WHERE c.classificationType = @p0 AND c.tbMandator_ID = @p1 ORDER BY i.boClassificationItemId", _classificationType, _mandator);
            List<ClassificationItem> result = new List<ClassificationItem>();
            // Copies the untyped list into a typed list; the foreach casts each element to
            // ClassificationItem.
            foreach (ClassificationItem item in items) result.Add(item);
            return result;
        }
    }
}

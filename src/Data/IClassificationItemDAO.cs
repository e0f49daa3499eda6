/*
 * Declares classification item access in the same pattern as case priorities: items have
 * Description records linked through a mapping, and each has its own save and delete calls.
 * Lookups run by numeric id, by classification, by string id within a classification, and by
 * classification type and mandator. Listings come back as untyped ILists or DataTables, with one
 * typed list.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for ClassificationItem.
    /// </summary>
    public interface IClassificationItemDAO
    {
        Domain.ClassificationItem LoadById(long _id);

        IList LoadAllClassificationItems();

        IList LoadClassificationItemsByClassification(Domain.Classification _classification);

        /// <summary>
        /// Returns one description of an item for a locale; LoadClassificationItemDescriptions
        /// returns all of them.
        /// </summary>
        Domain.Description LoadClassificationItemDescription(Domain.ClassificationItem _classificationItem, Domain.Locale _locale);
        
        DataTable LoadAllClassificationItemDescriptions();
        
        IList LoadClassificationItemDescriptions(Domain.ClassificationItem _classificationItem);

        void DeleteClassificationItemDescriptionMapping(Domain.ClassificationItem _classificationItem);

        /// <summary>
        /// Takes an untyped IList, the same form LoadClassificationItemDescriptions returns.
        /// </summary>
        void DeleteClassificationItemDescriptions(IList _descriptions);

        void DeleteClassificationItem(Domain.ClassificationItem _classificationItem);

        DataTable LoadClassificationItemsWithDescriptionByClassification(Domain.Classification _classification, Domain.Locale _locale, string _sortColumn, string _sortOrder);

        void SaveClassificationItemDescription(Domain.Description _description);
               
        void SaveClassificationItemDescriptionMapping(Domain.ClassificationItem _classificationItem, Domain.Description _description);

        void SaveClassificationItem(Domain.ClassificationItem _classificationItem);

        Domain.ClassificationItem LoadClassificationItemByBoIdAndClassification(String _boId, Domain.Classification _classification);

        /// <summary>
        /// Uses the same key as the loader above but returns an int count, so existence can be
        /// checked without loading the item.
        /// </summary>
        int CheckIfClassificationItemExistsByBoIdAndClassification(String _boId, Domain.Classification _classification);

        /// <summary>
        /// The only member here returning a typed List&lt;Domain.ClassificationItem&gt;; the other
        /// listings return IList or DataTable.
        /// </summary>
        List<Domain.ClassificationItem> GetClassificationItemsByClassificationType(string _classificationType, Domain.Mandator _mandator);
    }
}

/*
 * Manages classifications for the mandator of the current user's current role. Storage goes to the
 * classification DAO and item handling to the classification item manager. The dependencies come
 * in through set-only properties and must be assigned first, because each method uses them without
 * checks. Reads and saves are scoped to that mandator. Deletion removes a classification's items
 * before the classification itself. AllowSaving limits unique types to a single stored
 * classification.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class ClassificationManager : IClassificationManager
    {
        protected IUserContextManager userContextManager;
        protected IClassificationDAO classificationDao;
        protected IClassificationItemManager classificationItemManager;

        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

        public IClassificationDAO ClassificationDao
        {
            set { classificationDao = value; }
        }

        public IClassificationItemManager ClassificationItemManager
        {
            set { classificationItemManager = value; }
        }

        /// <summary>
        /// Queries with a null type, sorted ascending by boClassificationId and with the
        /// include-generic flag off.
        /// </summary>
        public IList GetAllClassifications(Classification _classification)
        {
            Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
            return classificationDao.LoadClassificationByType(_classification, null, mandator, "boClassificationId", "ASC", false);
        }

        public Classification GetClassificationById(long _id)
        {
            Classification classification;

            // An id of 0 means a new classification. The unsaved instance already carries the
            // current mandator, so a later save stays in scope.
            if (_id != 0)
            {
                classification = classificationDao.LoadClassificationById(_id);
            }
            else
            {
                classification = new Classification();
                classification.Mandator = this.userContextManager.CurrentUser.currentRole.mandator;
            }
            return classification;
        }

        public IList GetClassificationsByType(Classification _classification, string _classificationType, string _sortColumn, string _sortOrder, bool _includeGeneric)
        {
            Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
            return classificationDao.LoadClassificationByType(_classification, _classificationType, mandator, _sortColumn, _sortOrder, _includeGeneric);
        }

        public IList GetClassificationsByType(string _classificationType)
        {
            Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
            return classificationDao.LoadClassificationByType(_classificationType, mandator);
        }

        /// <summary>
        /// The Spring transaction attribute runs the item deletions and the classification deletion
        /// as one unit.
        /// </summary>
        [Spring.Transaction.Interceptor.Transaction]
        public void DeleteClassification(Classification _classification)
        {
            IList classificationItems = this.classificationItemManager.GetClassificationItemsByClassification(_classification);
            // Items go first, one at a time, through the item manager before the classification
            // itself is deleted.
            for (int i = 0; i < classificationItems.Count; i++)
            {
                ClassificationItem classificationItem = classificationItems[i] as ClassificationItem;
                this.classificationItemManager.DeleteClassificationItem(classificationItem);
            }
            classificationDao.DeleteClassification(_classification);
        }

        public void SaveClassification(Classification _classification)
        {
            Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;

            // Always overwrites the mandator with the current one, whatever the caller set.
            _classification.Mandator = mandator;

            classificationDao.SaveClassification(_classification);
        }

        public bool AllowSaving(Classification _classification)
        {
            var result = true;
            // A unique type is allowed only when the type query returns nothing. One existing row
            // gives a Count of 1 and the result false. Non-unique types are always allowed.
            if (ClassificationType.IsUniqueType(_classification.ClassificationType))
            {
                var existentAccidents = GetClassificationsByType(_classification, _classification.ClassificationType, "boClassificationId", "ASC", false);
                result = existentAccidents.Count < 1;
            }
            return result;
        }
    }
}

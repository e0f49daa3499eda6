/*
 * Loads, saves and deletes classification items and their per-locale descriptions through the
 * injected DAO, and flattens all descriptions into one lookup table. The public properties are set
 * from outside, and the DAO must be set before any call. Every save or delete ends by calling the
 * optional DescriptionChangedAware listener with this manager. A delete falls back to detaching
 * the item from its classification when the physical delete hits a reference violation.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Data;
using Spring.Dao;
using Spring.Transaction.Interceptor;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;
using CalsaVel.Support.Interface;

#endregion

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// ClassificationItemManager to retrieve and save classification items
    /// </summary>
    public class ClassificationItemManager : IClassificationItemManager, IDescriptionManager
    {
        public IDescriptionChangedAware DescriptionChangedAware { get; set; }
        public IClassificationItemDAO ClassificationItemDao { get; set; }
        public IGlobalSettings GlobalSettings { get; set; }
        public IUserContextManager UserContextManager { get; set; }

        public virtual ClassificationItem GetClassificationItemById( long _id )
        {
            ClassificationItem classificationItem = ClassificationItemDao.LoadById( _id );
            return classificationItem;
        }

        public virtual IList GetClassificationItemsByClassification( Classification _classification )
        {
            IList classificationItems = ClassificationItemDao.LoadClassificationItemsByClassification( _classification );
            return classificationItems;
        }

        public List<ClassificationItem> GetClassificationItemsByClassificationType( string _classificationType )
        {
            // Filters by the mandator of the current user's current role, so a current user must
            // be present in UserContextManager.
            return ClassificationItemDao.GetClassificationItemsByClassificationType(_classificationType, UserContextManager.CurrentUser.currentRole.mandator);
        }

        public Hashtable GetAllDescriptions()
        {
            // Keys are "<boLocaleId>-<itemId>" for each stored description, plus
            // "DEFAULT-<itemId>" for each item. For example, locale "de" and item 7 give "de-7"
            // and "DEFAULT-7". Hashtable.Add throws on a duplicate key, so the description table
            // may hold at most one row per locale and item.
            Hashtable allDescriptions = new Hashtable();
            
            DataTable allClassificationItemDescriptions = ClassificationItemDao.LoadAllClassificationItemDescriptions();

            // import all descriptions in hashtable
            for ( int i = 0; i < allClassificationItemDescriptions.Rows.Count; i++ )
            {
                string key = allClassificationItemDescriptions.Rows[ i ][ "boLocaleId" ] + "-" + allClassificationItemDescriptions.Rows[i]["tbClassificationItem_ID"];
                allDescriptions.Add( key, allClassificationItemDescriptions.Rows[i]["description"] );
            }

            // replace descriptions with the default value, if either the default value was requested or no localized value exists
            IList allClassificationItems = ClassificationItemDao.LoadAllClassificationItems();

            // For item 7 with default locale "en": if "en-7" holds a non-empty text, "DEFAULT-7"
            // gets that text; otherwise it gets the item's BoClassificationItemId. A missing key
            // reads back as null from the Hashtable, which IsNullOrEmpty treats as absent.
            foreach ( ClassificationItem classificationItem in allClassificationItems )
            {
                if ( classificationItem != null )
                {
                    string key = "DEFAULT-" + classificationItem.Id;
                    string localizedDesription = (string) allDescriptions[ GlobalSettings.defaultLocale.boLocaleId + "-" + classificationItem.Id ];
                    if ( !string.IsNullOrEmpty( localizedDesription ) )
                    {
                        allDescriptions.Add( key, allDescriptions[ GlobalSettings.defaultLocale.boLocaleId + "-" + classificationItem.Id ] );
                    }
                    else
                    {
                        allDescriptions.Add( key, classificationItem.BoClassificationItemId );
                    }
                }
            }

            return allDescriptions;
        }

        /// <summary>
        /// When no description exists for this item and locale, the DAO's empty-result exception is
        /// caught. The caller then gets an empty Description that carries only the requested
        /// locale, ready to be filled in and passed to SaveClassificationItemWithDescription.
        /// </summary>
        public Description GetClassificationItemDescription( ClassificationItem _classificationItem, Locale _locale )
        {
            Description classificationItemDescription;
            try
            {
                classificationItemDescription = ClassificationItemDao.LoadClassificationItemDescription(_classificationItem, _locale);
            }
            catch (EmptyResultDataAccessException)
            {
                classificationItemDescription = new Description();
                classificationItemDescription.locale = _locale;
            }
            return classificationItemDescription;
        }


        /// <summary>
        /// A physical delete is tried first. If the item is still referenced, it is kept but
        /// detached by clearing its Classification and saving it. The listener is called here on
        /// both paths, and a successful physical delete also calls it inside
        /// DeleteClassificationItemPhysically, so it fires twice.
        /// </summary>
        [Transaction()]
        public virtual void DeleteClassificationItem( ClassificationItem _classificationItem )
        {
            try
            {
                DeleteClassificationItemPhysically(_classificationItem);
            }
            catch (PersistentReferenceViolationException)
            {
                _classificationItem.Classification = null;
                ClassificationItemDao.SaveClassificationItem(_classificationItem);
            }

            if (DescriptionChangedAware != null)
            {
                DescriptionChangedAware.OnDescriptionRefreshRequired(this);
            }
        }

        /// <summary>
        /// Deletes in this order: the item-to-description mapping, then the descriptions, then the
        /// item. The rows linking item and descriptions are therefore gone before either side is
        /// removed.
        /// </summary>
        [Transaction()]
        private void DeleteClassificationItemPhysically( ClassificationItem _classificationItem )
        {
            IList classificationItemDescriptions = ClassificationItemDao.LoadClassificationItemDescriptions( _classificationItem );

            // Items without descriptions skip both description deletes.
            if ( classificationItemDescriptions.Count > 0 )
            {
                ClassificationItemDao.DeleteClassificationItemDescriptionMapping( _classificationItem );
                ClassificationItemDao.DeleteClassificationItemDescriptions( classificationItemDescriptions );
            }

            ClassificationItemDao.DeleteClassificationItem( _classificationItem );

            if ( DescriptionChangedAware != null )
            {
                DescriptionChangedAware.OnDescriptionRefreshRequired(this);
            }
        }


        public DataTable SearchClassificationItemsWithDescriptionByClassification( Classification _classification,
                                                                                   Locale _locale, string _sortColumn,
                                                                                   string _sortOrder )
        {
            return ClassificationItemDao.LoadClassificationItemsWithDescriptionByClassification( _classification, _locale,
                                                                                                _sortColumn, _sortOrder );
        }

        [Transaction()]
        public void SaveClassificationItemWithDescription( ClassificationItem _classificationItem,
                                                           Description _description )
        {
            // Persistence is checked before saving, because afterwards the description would count
            // as stored. The mapping row is written only for a description saved for the first
            // time. The item and description are saved first so that both exist when the mapping
            // links them.
            bool isNewItem = !_description.isPersistent();
            ClassificationItemDao.SaveClassificationItem( _classificationItem );
            ClassificationItemDao.SaveClassificationItemDescription( _description );
            if ( isNewItem )
            {
                ClassificationItemDao.SaveClassificationItemDescriptionMapping( _classificationItem, _description );
            }

            if ( DescriptionChangedAware != null )
            {
                DescriptionChangedAware.OnDescriptionRefreshRequired(this);
            }
        }
    }
}

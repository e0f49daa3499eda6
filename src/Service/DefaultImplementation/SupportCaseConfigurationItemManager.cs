using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Implementation of the <see cref="ISupportCaseConfigurationItemManager"/> interface.
    /// </summary>
    public class SupportCaseConfigurationItemManager : ISupportCaseConfigurationItemManager
    {
        #region Private fields

        /// <summary>
        /// All collaborators are set through setter-only properties; none is checked for null
        /// before use.
        /// </summary>
        private ISupportCaseConfigurationItemDAO supportCaseConfigurationItemDAO;
        private ICustomAttributeManager customAttributeManager;
        private ICustomAttributeGroupManager customAttributeGroupManager;
        private ICustomAttributeHeaderDAO customAttributeHeaderDAO;
        private ICaseHistoryEntryManager caseHistoryEntryManager;
        #endregion

        #region Properties

        public ICaseHistoryEntryManager CaseHistoryEntryManager
        {
            set { this.caseHistoryEntryManager = value; }
        }

        public ISupportCaseConfigurationItemDAO SupportCaseConfigurationItemDAO
        {
            set { this.supportCaseConfigurationItemDAO = value; }
        }

        public ICustomAttributeManager CustomAttributeManager
        {
            set { this.customAttributeManager = value; }
        }

        public ICustomAttributeGroupManager CustomAttributeGroupManager
        {
            set { this.customAttributeGroupManager = value; }
        }

        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
        {
            set { this.customAttributeHeaderDAO = value; }
        }

        #endregion

        #region ISupportCaseConfigurationItemManager Members

        /// <summary>
        /// Loads a <see cref="SupportCaseConfigurationItem"/> by its id.
        /// </summary>
        /// <returns>Returns a <see cref="SupportCaseConfigurationItem"/> on which data has been loaded on the related objects ConfigurationItem and Case.</returns>
        public SupportCaseConfigurationItem GetById(long _id)
        {
            return supportCaseConfigurationItemDAO.GetById(_id);
        }

        
        /// <summary>
        /// Loads all <see cref="SupportCaseConfigurationItem"/> objects of a certain <see cref="Case"/>.
        /// </summary>
        /// <param name="_case"><see cref="Case"/> for which you want to load all related <see cref="SupportCaseConfigurationItem"/> objects.</param>
        /// <returns>Returns all <see cref="SupportCaseConfigurationItem"/> of a certain <see cref="Case"/>.
        /// Returns an empty ArrayList if there was no <see cref="SupportCaseConfigurationItem"/> found.</returns>
        public IList LoadAllSupportCaseConfigurationItemsOfCase(Case _case)
        {
            // _case must not be null; only its Id is used.
            return LoadAllSupportCaseConfigurationItemsOfCase(_case.Id);
        }

        /// <summary>
        /// Loads all <see cref="SupportCaseConfigurationItem"/> objects of a certain <see cref="Case"/>.
        /// </summary>
        /// <param name="_caseId">Id of the <see cref="Case"/> for which you want to load all related <see cref="SupportCaseConfigurationItem"/> objects.</param>
        /// <returns>Returns all <see cref="SupportCaseConfigurationItem"/> of a certain <see cref="Case"/>.
        /// Returns an empty ArrayList if there was no <see cref="SupportCaseConfigurationItem"/> found.</returns>
        public IList LoadAllSupportCaseConfigurationItemsOfCase(long _caseId)
        {
            return this.supportCaseConfigurationItemDAO.LoadAllSupportCaseConfigurationItemsOfCase(_caseId);
        }

        /// <summary>
        /// Loads all <see cref="SupportCaseConfigurationItem"/> objects of a certain <see cref="ConfigurationItem"/>.
        /// Also initializes all related cases.
        /// </summary>
        /// <param name="_ci"><see cref="ConfigurationItem"/> for which you want to load all related <see cref="SupportCaseConfigurationItem"/> objects.</param>
        /// <returns>Returns all <see cref="SupportCaseConfigurationItem"/> of a certain <see cref="ConfigurationItem"/>.
        /// Returns an empty List if there was no <see cref="SupportCaseConfigurationItem"/> found.</returns>
        public List<SupportCaseConfigurationItem> LoadAllSupportCaseConfigurationItemsOfCi(ConfigurationItem _ci)
        {
            // Cast throws InvalidCastException if the DAO list holds anything other than
            // SupportCaseConfigurationItem.
            return this.supportCaseConfigurationItemDAO.LoadAllSupportCaseConfigurationItemsOfCi(_ci).Cast<SupportCaseConfigurationItem>().ToList();
        }

        /// <summary>
        /// Saves a <see cref="SupportCaseConfigurationItem"/>.
        /// </summary>
        public void Save(SupportCaseConfigurationItem _supportCaseConfigurationItem)
        {
            // Read before Save persists the item, so a history entry is written only when a
            // relation is added, not on updates.
            bool isNew = !_supportCaseConfigurationItem.isPersistent();
            this.supportCaseConfigurationItemDAO.Save(_supportCaseConfigurationItem);

            if (isNew)
            {
                caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseAndConfigurationItemRelationAdded(
                    _supportCaseConfigurationItem.SupportCase, _supportCaseConfigurationItem.ConfigurationItem);
            }
        }

        /// <summary>
        /// Saves a <see cref="SupportCaseConfigurationItem"/> and also saves the given <see cref="System.Collections.IList"/> of custom attributes.
        /// </summary>
        public void Save(SupportCaseConfigurationItem _supportCaseConfigurationItem, IList _customAttributes)
        {
            bool isNew = !_supportCaseConfigurationItem.isPersistent();

            //save the custom attributes
            if (_customAttributes != null && _customAttributes.Count > 0)
            {
                // The header must exist and be saved before attributes are set. With a null or
                // empty list, headers and attributes are skipped entirely.
                this.EnsureSupportCaseConfigurationItemAttributeHeader(_supportCaseConfigurationItem);
                this.customAttributeManager.SetCustomAttributes(
                    _supportCaseConfigurationItem.CustomAttributeHeader,
                    _customAttributes,
                    _supportCaseConfigurationItem.Id,
                    "SupportCaseConfigurationItem");
            }

            //now save the item itself
            this.supportCaseConfigurationItemDAO.Save(_supportCaseConfigurationItem);

            if (isNew)
            {
                caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseAndConfigurationItemRelationAdded(
                    _supportCaseConfigurationItem.SupportCase, _supportCaseConfigurationItem.ConfigurationItem);
            }
        }

        /// <summary>
        /// In case that _supportCaseConfigurationItem.CustomAttributeHeader is null handle it, otherwise save it
        /// </summary>
        /// <param name = "_supportCaseConfigurationItem">_supportCaseConfigurationItem.configurationItem.mandator is used to find CustomAttributeGroup</param>
        /// <remarks>
        /// This method is to be used before custom attributes are set as it ensures that the CustomAttributeHeaderId is set,
        /// which in turn is needed for attributes to be set.
        /// </remarks>
        private void EnsureSupportCaseConfigurationItemAttributeHeader(SupportCaseConfigurationItem _supportCaseConfigurationItem)
        {
            // Only a missing header is created; an existing one is saved again unchanged.
            if (_supportCaseConfigurationItem.CustomAttributeHeader == null)
            {
                _supportCaseConfigurationItem.CustomAttributeHeader = new CustomAttributeHeader();
                // ConfigurationItem and its mandator must be set here. With no default group
                // configured, the header is kept without a group instead of failing the save.
                try
                {
                    _supportCaseConfigurationItem.CustomAttributeHeader.CustomAttributeGroup =
                        this.customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass("SupportCaseConfigurationItem",
                            _supportCaseConfigurationItem.ConfigurationItem.mandator);
                }
                catch (Spring.Dao.EmptyResultDataAccessException)
                {
                    //there is no default custom attribute group configured yet, hence ignore it
                }
            }
            // Saved in both cases, so the header is stored before attributes refer to it.
            this.customAttributeHeaderDAO.SaveCustomAttributeHeader(_supportCaseConfigurationItem.CustomAttributeHeader);
        }

        /// <summary>
        /// delete method for deleting a collection of instances of <see cref="SupportCaseConfigurationItem"/> from the db
        /// </summary>
        /// <param name="_supportCaseConfigurationItems">IList of <see cref="SupportCaseConfigurationItem"/></param>
        public void DeleteByCollection(IList _supportCaseConfigurationItems)
        {
            // History entries are written first, while the items still exist. Elements that are
            // not SupportCaseConfigurationItem get no entry here but still go to the DAO calls
            // below.
            for (int i = 0; i < _supportCaseConfigurationItems.Count; i++)
            {
                SupportCaseConfigurationItem supportCaseConfigurationItem = _supportCaseConfigurationItems[i] as SupportCaseConfigurationItem;
                if (supportCaseConfigurationItem != null)
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseAndConfigurationItemRelationDeleted(
                        supportCaseConfigurationItem.SupportCase, supportCaseConfigurationItem.ConfigurationItem);
                }
            }

            // Headers are fetched while the items still exist and deleted only after the items, so
            // no remaining item refers to a removed header.
            IList customAttributeHeaders =
                customAttributeHeaderDAO.GetCustomAttributeHeadersForSupportCaseConfigurationItems(
                    _supportCaseConfigurationItems);

            supportCaseConfigurationItemDAO.DeleteSupportCaseConfigurationItems(_supportCaseConfigurationItems);

            //then delete the custom attributes headers that have been assigned
            customAttributeHeaderDAO.DeleteCustomAttributeHeaders(customAttributeHeaders);
        }

        /// <summary>
        /// delete method for deleting a collection of <see cref="SupportCaseConfigurationItem"/> from the db by giving the 
        /// method an IList of Id's. The method first creates full objects out of them and passes them to the other deleteByCollection
        /// method that handles the deletion.
        /// </summary>
        /// <param name="_idList">IList of Id's from <see cref="SupportCaseConfigurationItem"/></param>
        public void DeleteByIDList(IList _idList)
        {
            IList sccis = new ArrayList();
            // Each element is unboxed to int, so the list must hold boxed ints; a boxed long
            // throws InvalidCastException.
            foreach (int id in _idList)
            {
                SupportCaseConfigurationItem sci = supportCaseConfigurationItemDAO.GetById(id);
                sccis.Add(sci);
            }
            DeleteByCollection(sccis);
        }

        #endregion
    }
}

/*
 * Manages custom attribute groups through the injected DAO, with most queries scoped to the
 * mandator of the current user's role. Saving a group and looking up a default group by owner
 * class drop the mandator for the Customer, Company and CompanyRelation owner classes. Deleting a
 * group removes its template relations through the relation manager before the group itself.
 * Removing obsolete custom attributes runs on a background thread per group, tracked in
 * threadDictionary so that only one such thread per group id exists at a time.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using System.Collections.Generic;
using Spring.Transaction.Interceptor;
using log4net;
using CalsaVel.Support;
using System.Threading;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CustomAttributeGroupManager : ICustomAttributeGroupManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CustomAttributeGroupManager));

        /// <summary>
        /// Collaborators are auto-properties with a public setter for injection and a private
        /// getter, so only this class can read them.
        /// </summary>
        public ICustomAttributeGroupDAO CustomAttributeGroupDAO {
            private get;
            set;
        }

        public ICustomAttributeTemplateManager CustomAttributeTemplateManager {
            private get;
            set;
        }

        public IUserContextManager UserContextManager {
            private get;
            set;
        }

        public ICustomAttributeGroupAndCustomAttributeTemplateRelationManager
            CustomAttributeGroupAndCustomAttributeTemplateRelationManager {
                private get;
                set;
        }

        /// <summary>
        /// Maps a group id to its running cleanup thread; every access is under a lock on the
        /// dictionary because callers and worker threads touch it concurrently.
        /// </summary>
        private readonly Dictionary<long, Thread> threadDictionary = new Dictionary<long, Thread>();

        #region ICustomAttributeGroupManager Members

        public CustomAttributeGroup getCustomAttributeGroupById(long _customAttributeGroupId)
        {
            return CustomAttributeGroupDAO.LoadCustomAttributeGroupById(_customAttributeGroupId);
        }

		public CustomAttributeGroup GetCustomAttributeGroupByBoId(string _boCustomAttributeGroupId)
		{
            return CustomAttributeGroupDAO.LoadCustomAttributeGroupByBoId(_boCustomAttributeGroupId);
		}

	    public virtual CustomAttributeGroup GetDefaultCustomAttributeGroupByOwnerClass(string _ownerClass, Mandator _mandator) {
	        Mandator mandator;
	        // These three owner classes are looked up without a mandator, matching how
	        // SaveCustomAttributeGroup stores them with a null mandator.
	        switch (_ownerClass) {
	            case "Customer":
	            case "Company":
	            case "CompanyRelation":
	                mandator = null;
	                break;
	            default:
	                mandator = _mandator;
	                break;
	        }
            
	        try {
	            return CustomAttributeGroupDAO.LoadDefaultCustomAttributeGroupByOwnerClass(_ownerClass, mandator);
	        } catch (Spring.Dao.IncorrectResultSizeDataAccessException) {
	            // A DAO result of the wrong size is rethrown as an empty-result exception whose
	            // message names the owner class and the mandator id, or "NULL" when no mandator
	            // applied.
	            string mandatorId = mandator != null ? mandator.Id.ToString() : "NULL";
	            string msg = string.Format(
	                "No Default CustomAttributeGroup fond for ownerClass '{0}' and mandator (ID) '{1}'", _ownerClass, mandatorId);
	            throw new Spring.Dao.EmptyResultDataAccessException(msg);
	        }
		}

        public CustomAttributeGroup GetDefaultCustomAttributeGroupByOwnerClassOrCategory( string _ownerClass, SupportCategory _category) {
            // The mandator comes from the category rather than the current user. The fallback
            // below calls the DAO directly rather than the method above, so Customer and Company
            // keep the category's mandator here and a second failure propagates unwrapped.
            Mandator mandator = _category.mandator;
            try {
                return CustomAttributeGroupDAO.LoadDefaultCustomAttributeGroupByOwnerClassOrCategory(_ownerClass, _category, mandator);
            }
            catch (Spring.Dao.IncorrectResultSizeDataAccessException) {
                //null was returned as SC not set at the BO
                //use the mandator default instead.
                return CustomAttributeGroupDAO.LoadDefaultCustomAttributeGroupByOwnerClass(_ownerClass, mandator);
            }
        }
		
		public DataTable SearchCustomAttributeGroups(string _sortColumn, string _sortOrder)
		{
			// Searches with an empty string as the DAO's third argument, which this method does
			// not expose.
			Mandator mandator = UserContextManager.CurrentUser.currentRole.mandator;
            return CustomAttributeGroupDAO.LoadCustomAttributeGroups(mandator, string.Empty, _sortColumn, _sortOrder);
        }

        public IList GetDefaultCustomAttributeGroups() {
			Mandator mandator = UserContextManager.CurrentUser.currentRole.mandator;
            return CustomAttributeGroupDAO.LoadDefaultCustomAttributeGroups(mandator);
        }

        public IList GetCustomAttributeGroupsByOwnerClass(string _ownerClass) {
            Mandator mandator = UserContextManager.CurrentUser.currentRole.mandator;
            return CustomAttributeGroupDAO.LoadCustomAttributeGroupsByOwnerClass(_ownerClass, mandator);
	    }

        [Transaction]
        public void DeleteCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup)
        {
            // The relation delete takes the group, not a template, and runs once for each template
            // found; with no templates it does not run at all before the group is deleted.
            IList customAttributeTemplateList = CustomAttributeTemplateManager.GetCustomAttributeTemplatesByCustomAttributeGroup(_customAttributeGroup);

            //delete all relations with customAttributeGroup
            for (int i = 0; i < customAttributeTemplateList.Count; i++) {
                CustomAttributeGroupAndCustomAttributeTemplateRelationManager.DeleteCustomAttributeGroupRelations( _customAttributeGroup);
            }

			CustomAttributeGroupDAO.DeleteCustomAttributeGroup(_customAttributeGroup);
        }

        [Transaction]
        public void SaveCustomAttributeGroup(CustomAttributeGroup _customAttributegroup)
        {
			// For a group already stored, the persisted copy is loaded and an owner class change
			// is rejected with a plain Exception. This runs before the mandator is overwritten,
			// and a null owner class on the stored copy would throw a NullReferenceException.
			if (_customAttributegroup.isPersistent()) { 
                //disallow changing the ownerClass for already existing entities  
                CustomAttributeGroup currentCustomAttributeGroup = CustomAttributeGroupDAO.LoadCustomAttributeGroupById( _customAttributegroup.Id );
				if( !currentCustomAttributeGroup.ownerClass.Equals( _customAttributegroup.ownerClass ) )
					throw new Exception("Change of ownerClass is not allowed for customAttribute groups."); 
			}

			// customAttributegroups for customers and company may not have a mandator
			if (!_customAttributegroup.ownerClass.Equals("Customer") && !_customAttributegroup.ownerClass.Equals("Company") && !_customAttributegroup.ownerClass.Equals("CompanyRelation"))
			{
				// Every other owner class takes the current user's role mandator, replacing any
				// mandator the caller set.
				_customAttributegroup.mandator = UserContextManager.CurrentUser.currentRole.mandator;
			}
			else
			{
				_customAttributegroup.mandator = null;
			}

            CustomAttributeGroupDAO.SaveCustomAttributeGroup(_customAttributegroup);
        }

        public IList GetCustomAttributeGroupsByCustomAttributeTemplate(CustomAttributeTemplate _template)
        {
            return CustomAttributeGroupDAO.LoadCustomAttributeGroupsByCustomAttributeTemplate(_template);
        }

        /// Asynchronously removes all obsolete CustomAttributes from all 
        /// BusinessObjects with a CustomAttributeHeader assigned which belongs
        /// to the given CustomAttributeGroup.
        public void RemoveObsoleteCustomAttributesFromAllBusinessObjects(CustomAttributeGroup _customAttributeGroup)
        {
            // The check and the insert happen under one lock, so two concurrent requests for the
            // same group cannot both start a thread; the second gets
            // CustomAttributeGroupThreadAlreadyRunningException. The method returns as soon as the
            // thread is started.
            lock (threadDictionary) {
            if (!threadDictionary.ContainsKey(_customAttributeGroup.Id))
            {
                Thread thread = new Thread(() => Thread_RemoveObsoleteCustomAttributesFromAllBusinessObjects(_customAttributeGroup));
                thread.Name = "Thread_RemoveObsoleteCustomAttributesFromAllBusinessObjects_" + _customAttributeGroup.Id;
                log.Info("Start Thread '" + thread.Name + "'");
                threadDictionary.Add(_customAttributeGroup.Id, thread);
                thread.Start();
            }
            else
            {
                throw new CustomAttributeGroupThreadAlreadyRunningException(_customAttributeGroup);
            }
            }
        }

        private void Thread_RemoveObsoleteCustomAttributesFromAllBusinessObjects(CustomAttributeGroup _customAttributeGroup)
        {
            log.Info("Start Thread to remove obsolete custom attributes from business objects with CustomAttributeGroup BoID: " + _customAttributeGroup.boCustomAttributeGroupId + " and owner class: " + _customAttributeGroup.ownerClass);
            try
            {
                int deleteBatchSize = 1000;
                int numberOfRemovedCAs = 0;
                int deletedInRun;
                do {
                    // Deletes in batches of 1000 until a batch comes back short. For 2500 obsolete
                    // rows the runs delete 1000, 1000 and 500, stopping at the third with a total
                    // of 2500; for exactly 2000 a third run returns 0 and ends the loop.
                    deletedInRun = CustomAttributeGroupDAO.DeleteAllObsoleteCustomAttributesWhichAreCustomAttributeHeadersAssigned(_customAttributeGroup.Id, deleteBatchSize);
                    numberOfRemovedCAs += deletedInRun;
                } while (deletedInRun == deleteBatchSize);

                log.Info("Deleted CustomAttributes: " + numberOfRemovedCAs);
                log.Info("End Thread '" + Thread.CurrentThread.Name + "'");
            }
            catch (Exception ex)
            {
                // All exceptions are logged and swallowed here, so the entry removal below runs
                // whether the batches finished or failed, letting a new run for this group start
                // later.
                log.Error("Unexpected error in Thread '" + Thread.CurrentThread.Name + "' occurred, Aborting...", ex);
            }
            lock (threadDictionary) {
                threadDictionary.Remove(_customAttributeGroup.Id);
            }
        }

        #endregion

        public bool HasDefaultGroupCustomAttributeTemplates(string _ownerClass)
        {
            // The user's mandator is passed through the default-group lookup, which drops it for
            // Customer, Company and CompanyRelation; with no default group, that lookup's
            // empty-result exception propagates instead of returning false.
            Mandator mandator = UserContextManager.CurrentUser.currentRole.mandator;

            bool res = false;
            CustomAttributeGroup defaultGroup = this.GetDefaultCustomAttributeGroupByOwnerClass(_ownerClass, mandator);

            int templateCount = this.CustomAttributeGroupDAO.GetCustomAttributeTemplateCountForGroup(defaultGroup);
            if (templateCount > 0)
            {
                res = true;
            }
            return res;
        }
    }
}

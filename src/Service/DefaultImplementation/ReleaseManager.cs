/*
 * Loads, saves, searches and soft-deletes releases through an injected DAO, with the change and
 * request-for-change managers used when a release is deleted. SaveRelease gives a release without
 * a business id one made from its database Id. Delete unlinks every change and request for change
 * that points at the release, then marks the release deleted and saves it through SaveRelease.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Summary description for ReleaseManager.
	/// </summary>
	public class ReleaseManager : IReleaseManager
	{
		//BO Services
		private IReleaseDAO releaseDAO;
        private IChangeManager changeManager;
        private IRequestForChangeManager requestForChangeManager;

        public IChangeManager ChangeManager
        {
            set { this.changeManager = value; }
        }

        /// <summary cref="IRequestForChangeManager">
        /// Request for change manager instance - resolved via Spring.
        /// </summary>
        public IRequestForChangeManager RequestForChangeManager
        {
            set { this.requestForChangeManager = value; }
        }
        
		/// <summary>
		/// ReleaseDAO object resolved with Spring.
		/// <seealso cref="CalsaVel.Data.IReleaseDAO"/>
		/// </summary>
		public IReleaseDAO ReleaseDAO
		{
			set { this.releaseDAO = value; }
		}

		/// <summary cref="IReleaseManager.GetReleaseById(long)">
		/// <see cref="IReleaseManager.GetReleaseById(long)"/>
		/// </summary>
		public Release GetReleaseById(long _id)
		{
			return this.releaseDAO.LoadById(_id);
		}

		/// <summary cref="IReleaseManager.SaveRelease(Release)">
		/// <see cref="IReleaseManager.SaveRelease(Release)"/>
		/// </summary>
		public void SaveRelease(Release _release)
		{
			this.releaseDAO.Save(_release);

			// When boReleaseId is empty, the Id available after the first save is copied into it
			// as text and the release is saved a second time; for example, Id 42 gives boReleaseId
			// "42".
			if (_release.boReleaseId.Equals(String.Empty))
			{
				_release.boReleaseId = _release.Id.ToString();
				this.releaseDAO.Save(_release);
			}
		}

		/// <summary cref="IReleaseManager.GetAllReleases()">
		/// <see cref="IReleaseManager.GetAllReleases()"/>
		/// </summary>
        public IList GetAllReleases()
		{
			// The parameterless overload includes deleted releases.
			return this.GetAllReleases(true);
		}

		/// <summary cref="IReleaseManager.GetAllReleases(bool)">
		/// <see cref="IReleaseManager.GetAllReleases(bool)"/>
		/// </summary>
		public IList GetAllReleases(Boolean _includeDeleted)
		{
			return this.releaseDAO.GetAllReleases(_includeDeleted);
		}

		/// <summary cref="IReleaseManager.GetReleasesByStatus(int)">
		/// <see cref="IReleaseManager.GetReleasesByStatus(int)"/>
		/// </summary>
		public DataTable GetReleasesByStatus(int _status)
		{
			return this.releaseDAO.GetReleasesByStatus(_status);
		}

		/// <summary cref="IReleaseManager.Delete(Release)">
		/// <see cref="IReleaseManager.Delete(Release)"/>
		/// </summary>
		public void Delete(Release _release)
        {
            // Both lists are read before any change or request for change is saved.
            IList tmp_rfcWithRelease = this.requestForChangeManager.GetRfCByRelease(_release.Id);
            IList tmp_changesWithRelease = this.changeManager.GetChangesByRelease(_release.Id);

            foreach (Change tmp_change in tmp_changesWithRelease)
            {
                // Clearing the reference and saving each item leaves no change or request for
                // change linked to the release once the release is marked deleted.
                tmp_change.Release = null;
                this.changeManager.SaveChange(tmp_change);
            }

            foreach (RequestForChange tmp_rfc in tmp_rfcWithRelease)
            {
                tmp_rfc.Release = null;
                this.requestForChangeManager.SaveRequestForChange(tmp_rfc);
            }

		    // The release row is kept; deleting it only sets its status and saves it.
		    _release.status = (int) ChangeStatus.DELETED;
			this.SaveRelease(_release);
		}

		/// <summary cref="IReleaseManager.Search(ReleaseSearchParameters)">
		/// <see cref="IReleaseManager.Search(ReleaseSearchParameters)"/>
		/// </summary>
		public DataTable Search(ReleaseSearchParameters _searchParameters)
		{
			return this.releaseDAO.Search(_searchParameters);
		}
	}
}

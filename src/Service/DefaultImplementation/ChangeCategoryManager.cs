/*
 * Reads change categories through the DAO. The list and getChangeCategory0 look-ups pass the
 * mandator of the current user's current role, so their results depend on who is logged in; the Id
 * look-up passes no mandator. The DAO and the user context manager must both be set first.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{

    public class ChangeCategoryManager : IChangeCategoryManager
    {
		#region Spring Properties
		private IChangeCategoryDAO changeCategoryDAO;

		private IUserContextManager userContextManager;
		public IUserContextManager UserContextManager
		{
			get { return userContextManager; }
			set { userContextManager = value; }
		}

		public IChangeCategoryDAO ChangeCategoryDAO
		{
			get { return changeCategoryDAO; }
			set { changeCategoryDAO = value; }
		}
		#endregion

        /// <summary>
        /// Loads by Id alone, with no mandator filter.
        /// </summary>
        public ChangeCategory GetChangeCategoryById(Int64 _id)
        {
            return changeCategoryDAO.LoadChangeCategoryById(_id);
        }

        public IList GetAllChangeCategories()
        {
            // Needs a current user with a current role; if either is null, this throws
            // NullReferenceException.
            Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
            return changeCategoryDAO.GetAllChangeCategories(mandator);
        }

		public ChangeCategory getChangeCategory0()
		{
			Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
			return changeCategoryDAO.getChangeCategory0( mandator );
		}
	}
}

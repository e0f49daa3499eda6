/*
 * Handles ITIL priorities. Reads and saves of new records are scoped to the mandator of the
 * current user's active role, taken from the user-context manager, and lookups, saves and deletes
 * are passed to the data accessor. Both collaborators are property-injected and must be set before
 * use.
 */
using System.Collections;
using System.Collections.Generic;

using CalsaVel.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation {
   /// <summary>
   /// Implementation of all task related to itil priorities and descriptions
   /// </summary>
   public class ITILPriorityManager : IITILPriorityManager {
      /// <summary>
      /// Data accessor for ITILPriority objects
      /// </summary>
      private IITILPriorityDAO iTILPriorityDAO;
      private IUserContextManager userContextManager;
      
      /// <summary>
      /// Setting Property for ITILPriorityDao-Object
      /// initialized by Spring.net
      /// </summary>
      public IITILPriorityDAO ITILPriorityDAO { set { iTILPriorityDAO = value; } }
      public IUserContextManager UserContextManager { set { userContextManager = value; } }

      /// <summary>
      /// Always sorts by the boITILPriorityId column in ascending order; use
      /// GetITILPrioritiesByTypeAndOrder for another sort.
      /// </summary>
      public IList GetITILPrioritiesByType(string _ITILPriorityType) {
         return iTILPriorityDAO.LoadITILPrioritiesByType(_ITILPriorityType, userContextManager.CurrentUser.currentRole.mandator, "boITILPriorityId", "ASC");
      }

      public IList GetITILPrioritiesByTypeAndOrder(string _ITILPriorityType, string _sortColumn, string _sortOrder) {
         // The sort column and order are passed to the accessor unchanged, with the same mandator
         // scoping as above.
         return iTILPriorityDAO.LoadITILPrioritiesByType(_ITILPriorityType, userContextManager.CurrentUser.currentRole.mandator, _sortColumn, _sortOrder);
      }

      public void SaveITILPriority(ITILPriority itilPriority) {
         // A priority that already has a mandator keeps it; only a null mandator is filled from
         // the current role before saving.
         if(itilPriority.mandator == null)
            itilPriority.mandator = userContextManager.CurrentUser.currentRole.mandator;
         
         iTILPriorityDAO.SaveITILPriority(itilPriority);
      }

      public ITILPriority GetITILPriorityById(long itilPriority_ID) {
         return iTILPriorityDAO.LoadITILPriorityById(itilPriority_ID);
      }

      public void DeleteITILPriority(ITILPriority itilPriority) {
         iTILPriorityDAO.DeleteITILPriorityById(itilPriority);
      }
   }
}

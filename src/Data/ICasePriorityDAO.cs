/*
 * Declares case priority access; priorities belong to priority groups and have Description records
 * linked through a separate mapping. Priority, description and mapping each have their own save
 * and delete calls, so a caller changing a priority together with its texts must issue them
 * separately. Listings come back as DataTables or untyped ILists, and lookups cover a single
 * description per locale, all descriptions of a priority, and a group's default priority.
 */
using System;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CasePriority.
    /// </summary>
    public interface ICasePriorityDAO
    {
        /// <summary>
        /// Returns the largest sort value within one priority group, as an int.
        /// </summary>
        int LoadMaxSortValueOfPriorityGroup(Domain.CasePriorityGroup _priorityGroup);

        void SavePriority(Domain.CasePriority _priority);
        
        void SavePriorityDescription(Domain.Description _description);
        
        void SavePriorityDescriptionMapping(Domain.CasePriority _priority, Domain.Description _description);

        /// <summary>
        /// Clears the default flag on every priority of a group;
        /// LoadDefaultCasePriorityByCasePriorityGroup reads the default back.
        /// </summary>
        void RemoveDefaultPriorityFlagFromAllPrioritiesOfGroup(Domain.CasePriorityGroup _priorityGroup);

        /// <summary>
        /// Takes numeric group and locale ids and sort strings rather than domain objects.
        /// </summary>
        DataTable LoadCasePrioritiesByGroup(long _tbPriorityGroupID, long _tbLocaleID, String _sortColumn, String _sortDirection);
        
        void DeleteCasePriority(Domain.CasePriority _priority);
        
        void DeleteCasePriorityDescriptionMapping(Domain.CasePriority _priority);
        
        /// <summary>
        /// Takes an untyped IList of descriptions, the same form LoadCasePriorityDescriptions
        /// returns.
        /// </summary>
        void DeleteCasePriorityDescriptions(System.Collections.IList _descriptions);
        
        Domain.CasePriority LoadById(long _id);

        /// <summary>
        /// Leaves the given priority out of its group's list and orders the rest by sort value.
        /// </summary>
        System.Collections.IList LoadCasePrioritiesExceptProvidedByPriorityGroupAndOrderBySortValue(Domain.CasePriority _casePriority, Domain.CasePriorityGroup _priorityGroup);

        Domain.Description LoadCasePriorityDescription(Domain.CasePriority _casePriority, Domain.Locale _locale);
        
        System.Collections.IList LoadAllCasePriorities();
        
        DataTable LoadAllCasePriorityDescriptions();
        
        Domain.CasePriority LoadDefaultCasePriorityByCasePriorityGroup(Domain.CasePriorityGroup _casePriorityGroup);
		
		System.Collections.IList LoadCasePriorityDescriptions(Domain.CasePriority _casePriority);

        /// <summary>
        /// Counts priorities with the given name in a group, taking the priority's own numeric id
        /// as well as the group id.
        /// </summary>
        int LoadPriorityCountWithSamePriorityName(string _priorityName, long _tbPriorityID, long _tbPriorityGroupID);
    }
}

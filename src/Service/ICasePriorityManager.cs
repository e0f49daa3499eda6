using System;
using System.Collections.Generic;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for ICasePriorityManager.
    /// </summary>
    public interface ICasePriorityManager : CalsaVel.Support.IDescriptionManager
    {
        /// <summary>
        /// Gets the sort value for new priority.
        /// </summary>
        /// <param name="_priorityGroup">The _priority group.</param>
        /// <returns></returns>
        int GetSortValueForNewPriority(CalsaVel.Domain.CasePriorityGroup _priorityGroup);

        /// <summary>
        /// Saves the priority and description.
        /// </summary>
        /// <param name="_casePriority"></param>
        /// <param name="_description"></param>
        void SavePriorityAndDescription(CalsaVel.Domain.CasePriority _casePriority, CalsaVel.Domain.Description _description);

        /// <summary>
        /// Searches the case priorities by priority group.
        /// </summary>
        /// <param name="_priorityGroup">The _priority group.</param>
        /// <param name="_descriptionLocale">The _description locale.</param>
        /// <param name="_sortColumn">The _sort column.</param>
        /// <param name="_sortDirection">The _sort direction.</param>
        /// <returns></returns>
        System.Data.DataTable SearchCasePrioritiesByGroup(CalsaVel.Domain.CasePriorityGroup _priorityGroup, CalsaVel.Domain.Locale _descriptionLocale, string _sortColumn, string _sortDirection);
        
        /// <summary>
        /// Deletes the case priority.
        /// </summary>
        /// <param name="_casePriority">The _case priority.</param>
        void DeleteCasePriority(CalsaVel.Domain.CasePriority _casePriority);

        /// <summary>
        /// Gets the case priority by id.
        /// </summary>
        /// <param name="_id">The _id.</param>
        /// <returns></returns>
        CalsaVel.Domain.CasePriority GetCasePriorityById(Int64 _id);
        
        /// <summary>
        /// Gets the case priorities by priority group and order by sort value.
        /// </summary>
        /// <param name="_priorityGroup">The _priority group.</param>
        /// <returns></returns>
        List<CalsaVel.Domain.CasePriority> GetCasePrioritiesByPriorityGroupAndOrderBySortValue(CalsaVel.Domain.CasePriorityGroup _priorityGroup);

        /// <summary>
        /// Gets the case priorities by priority group except provided and order by sort value.
        /// </summary>
        /// <param name="_casePriority">The _case priority.</param>
        /// <param name="_priorityGroup">The _priority group.</param>
        /// <returns></returns>
        List<CalsaVel.Domain.CasePriority> GetCasePrioritiesExceptProvidedByPriorityGroupAndOrderBySortValue(CalsaVel.Domain.CasePriority _casePriority, CalsaVel.Domain.CasePriorityGroup _priorityGroup);
        
        /// <summary>
        /// Gets the case priority description.
        /// </summary>
        /// <param name="_casePriority">The _case priority.</param>
        /// <param name="_locale">The _locale.</param>
        /// <returns></returns>
        CalsaVel.Domain.Description GetCasePriorityDescription(CalsaVel.Domain.CasePriority _casePriority, 
                                                        CalsaVel.Domain.Locale _locale);

        /// <summary>
        /// Checks prior to saving, whether the given priority name is unique within a given priority group.
        /// </summary>
        /// <param name="_priorityName">Name of the _priority.</param>
        /// <param name="_priorityId">This priority will not be considered during uniqueness check.</param>
        /// <param name="_priorityGroupId">The priority group.</param>
        /// <returns></returns>
        bool ValidatePriorityNameToBeUniqueForPriorityOfGroup(string _priorityName, long _priorityId, long _priorityGroupId);


        /// <summary>
        /// Copies the priority.
        /// </summary>
        /// <param name="_priorityToCopy">The _priority to copy.</param>
        /// <param name="_priorityGroupForNewPriority">The _priority group for new priority.</param>
        /// <returns></returns>
        CalsaVel.Domain.CasePriority CopyPriority(CalsaVel.Domain.CasePriority _priorityToCopy, CalsaVel.Domain.CasePriorityGroup _priorityGroupForNewPriority);


        /// <summary>
        /// Determines case priorities from the given workflow parameters and returns them packed in
        /// a result object.
        /// </summary>
        CalsaVel.Support.PriorityWorkflowResult GetCasePriorities(CalsaVel.Support.PriorityWorkflowParameters _priorityParams);
    }
}

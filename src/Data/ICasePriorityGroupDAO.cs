/*
 * Declares priority group access: load by id, delete, save, all groups of a mandator, and the
 * other groups of a mandator ordered by name.
 */
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CasePriorityGroup.
    /// </summary>
    public interface ICasePriorityGroupDAO
    {
        Domain.CasePriorityGroup LoadById(long _priorityGroupID);
        
        void Delete(Domain.CasePriorityGroup _priorityGroup);
        
        void Save(Domain.CasePriorityGroup _priorityGroup);

        /// <summary>
        /// Returns a DataSet, where most listings in these interfaces return a DataTable, and takes
        /// a numeric mandator id with sort strings.
        /// </summary>
        System.Data.DataSet LoadAllPriorityGroups(long _tbMandatorID, string _sortColumn, string _sortDirection);
        
        System.Collections.IList LoadAllPriorityGroupsExceptProvidedAndOrderByName(Domain.CasePriorityGroup _priorityGroup, Domain.Mandator _mandator);
    }
}

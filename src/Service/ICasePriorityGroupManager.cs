/*
 * Declares save, copy, delete and lookup operations for case priority groups. Delete takes only an
 * id. The full listing returns a DataSet sorted by the given column and direction.
 */
using System.Collections.Generic;

namespace CalsaVel.Service
{
    public interface ICasePriorityGroupManager
    {
        void Save(CalsaVel.Domain.CasePriorityGroup _priorityGroup);

        CalsaVel.Domain.CasePriorityGroup CopyPriorityGroup(CalsaVel.Domain.CasePriorityGroup _priorityGroupToCopy);

        void Delete(long _priorityGroupID);

        CalsaVel.Domain.CasePriorityGroup GetPriorityGroupById(long _id);
        
        System.Data.DataSet GetAllPriorityGroups(string _sortColumn, string _sortDirection);

        System.Collections.IList GetAllPriorityGroupsExceptProvidedAndOrderByName(CalsaVel.Domain.CasePriorityGroup _casePriorityGroup);
    }
}

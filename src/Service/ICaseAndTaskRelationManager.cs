using System;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Interface ICaseAndTaskRelationManager
	/// </summary>
    [Obsolete]
    public interface ICaseAndTaskRelationManager
    {


        /// <summary>
        /// Adds the case and task relation.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_task">The _task.</param>
        void AddCaseAndTaskRelation(CalsaVel.Domain.Case _case, CalsaVel.Domain.Task _task);

        /// <summary>
        /// Deletes all case and task relations.
        /// </summary>
        /// <param name="_task">The _task.</param>
        void DeleteAllCaseAndTaskRelations(CalsaVel.Domain.Task _task);
    }
}

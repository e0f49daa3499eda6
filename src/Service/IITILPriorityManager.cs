/*
 * Declares storage of ITILPriority objects: listing them by a type string, optionally sorted by
 * column and order, loading by id, saving and deleting.
 */
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for IITILPriorityManager.
	/// </summary>
	public interface IITILPriorityManager 
	{
		IList GetITILPrioritiesByType(string _ITILPriorityType);
		IList GetITILPrioritiesByTypeAndOrder(string _ITILPriorityType, string _sortColumn, string _sortOrder);
		ITILPriority GetITILPriorityById(long itilPriority_ID);
		void SaveITILPriority(ITILPriority itilPriority);
		void DeleteITILPriority(ITILPriority itilPriority);
	}
}

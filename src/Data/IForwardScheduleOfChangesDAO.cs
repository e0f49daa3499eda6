using System.Data;
using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Provides ways to manage ForwardScheduleOfChanges.
	/// </summary>
	public interface IForwardScheduleOfChangesDAO
	{
        /// <summary>
        /// Loads a ForwardScheduleOfChange by a given Task
        /// </summary>
        /// <param name="_task"></param>
        /// <returns></returns>
        ForwardScheduleOfChanges LoadByTask(Task _task);
        /// <summary>
        /// Provides a way to save a forwardScheduleofChange
        /// </summary>
        /// <param name="_forwardScheduleOfChanges"></param>
        void Save(ForwardScheduleOfChanges _forwardScheduleOfChanges);
        /// <summary>
        /// Provides a way to Load a forwardScheduleOfChange by a Given Change
        /// </summary>
        /// <param name="_currentChange"></param>
        /// <returns></returns>
        ForwardScheduleOfChanges LoadByChange(Change _currentChange);
        /// <summary>
        /// Loades a ForwardScheduleOfChanges by its BO-ID
        /// </summary>
        /// <param name="_fscBoId"></param>
        /// <returns></returns>
        ForwardScheduleOfChanges LoadByBoId(string _fscBoId);
        /// <summary>
        /// Loades a DataTable with all Important Informations of the FSCs which are given by the filters used
        /// </summary>
        /// <param name="_status"></param>
        /// <param name="_startDate"></param>
        /// <param name="_endDate"></param>
        /// <param name="_description"></param>
        /// <param name="_fscBoId"></param>
        /// <param name="_furtherPlanningRequired"></param>
        /// <param name="_selectedConfigurationItem"></param>
        /// <param name="_showOnlyMaster"></param>
		/// <param name="_showPrivateCases"></param>
		/// <param name="_userID"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortDirection"></param>
        /// <param name="_mandatorID"></param>
        /// <returns></returns>
        DataTable SearchForwardScheduleOfChanges(int _status, 
            System.DateTime _startDate, 
            System.DateTime _endDate, 
            string _description, 
            string _fscBoId, 
            bool _furtherPlanningRequired, 
            long _selectedConfigurationItem, 
            bool _showOnlyMaster, 
			bool _showPrivateCases,
			long _userID,
            string _sortColumn, 
            string _sortDirection, 
            long _mandatorID);
        /// <summary>
        /// Loads the count of Childs an fsc has
        /// </summary>
        /// <param name="_masterFSCId"></param>
        /// <returns></returns>
        int LoadCountOfChildFSCs(long _masterFSCId);
        /// <summary>
        /// Loads a count of Masters a fsc has
        /// </summary>
        /// <param name="_childFSCId"></param>
        /// <returns></returns>
        int LoadCountOfMasterFSCs(long _childFSCId);
        /// <summary>
        /// Loads the count of Tasks with a given status which belong to a fsc
        /// </summary>
        /// <param name="_fscId"></param>
        /// <param name="_taskStatus"></param>
        /// <returns></returns>
        int LoadCountOfTasksWithStatusForFSC(long _fscId, int _taskStatus);
        /// <summary>
        /// Creates a relation between two given Forward Schedule of Changes.
        /// </summary>
        /// <param name="_masterFSC"></param>
        /// <param name="_childFSC"></param>
        void CreateForwardScheduleOfChangesRelation(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC);
        /// <summary>
        /// Loads the count of how many relations between the two FSCs exists.
        /// </summary>
        /// <param name="_masterFSC"></param>
        /// <param name="_childFSC"></param>
        /// <returns></returns>
        int LoadCountOfForwardScheduleOfChangesRelation(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC);
        /// <summary>
        /// Loades a Forward Schedule of Changes by its PK-ID
        /// </summary>
        /// <param name="_fscId"></param>
        /// <returns></returns>
        ForwardScheduleOfChanges LoadById(long _fscId);
        /// <summary>
        /// Loads the relation of child and master FSCs
        /// </summary>
        /// <param name="_fscId"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortDirection"></param>
        /// <returns></returns>
        DataTable SearchForwardScheduleOfChangesRelations(long _fscId, string _sortColumn, string _sortDirection);
	}
}

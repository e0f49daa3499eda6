/*
 * Manages which support teams a user belongs to, delegating storage to userSupportTeamDAO and
 * scoping most queries to the current user's mandator. An update replaces a persisted user's
 * assignments in that mandator: it deletes them, then assigns each given team id one at a time
 * through AssignSupportTeamToUser.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    public class UserSupportTeamManager : IUserSupportTeamManager
    {
		private readonly ILog log = LogManager.GetLogger(typeof(UserSupportTeamManager));

		#region injected
		private IUserSupportTeamDAO userSupportTeamDAO;
    	public IUserSupportTeamDAO UserSupportTeamDAO 
    	{
    		set {userSupportTeamDAO = value;}
    	}
    	
    	private IUserContextManager userContextManager;
    	public IUserContextManager UserContextManager 
    	{
    		set {userContextManager = value;}
    	}
    	#endregion

    	#region Public Methods
    	
    	/// <summary>
    	/// _user is not used; availability depends only on the already assigned teams and the
    	/// current mandator id.
    	/// </summary>
    	public IList GetAvailableUserSupportTeams(User _user, IList _assignedUserSupportTeams)
    	{
			long mandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
		    
            IList availableUserSupportTeams = userSupportTeamDAO.LoadAvailableUserSupportTeams(_assignedUserSupportTeams, mandatorId);
            
    		return availableUserSupportTeams;
    	}
        
    	public IList GetAssignedUserSupportTeamsOverAllMandators(User _user)
    	{
            return userSupportTeamDAO.LoadAssignedUserSupportTeamsOverAllMandators(_user);
		}
        
    	/// <summary>
    	/// An unsaved user yields an empty list without touching the DAO.
    	/// </summary>
    	public IList GetAssignedUserSupportTeams(User _user)
    	{
    		IList userSupportTeams = new ArrayList();
    		
    		if(_user.isPersistent())
    		{
				long mandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;

                userSupportTeams = userSupportTeamDAO.LoadAssignedUserSupportTeams(_user, mandatorId);
    		}
    		
    		return userSupportTeams;
    	}

        public void AssignSupportTeamToUser(User _user, long _supportTeamId)
        {
            userSupportTeamDAO.SaveAssignedSupportTeamOfUser(_user.Id, _supportTeamId);
        }

        public void DeleteAssignSupportTeamToUser(User _user, long _supportTeamId)
        {
            userSupportTeamDAO.DeleteAssignedSupportTeamOfUser(_user.Id, _supportTeamId);
        }

    	/// <summary>
    	/// If the current user cannot be found, the error is logged and the delete uses the Id of a
    	/// newly constructed Mandator instead of stopping. For an unsaved user nothing is deleted
    	/// and the ids are only added.
    	/// </summary>
    	public void UpdateAssignedUserSupportTeams(User _user, IList _assignedUserSupportTeamIDs)
    	{
    		if(_user.isPersistent())
    		{
				Mandator mandator = new Mandator();
				try
				{
					mandator = userContextManager.CurrentUser.currentRole.mandator;
				}
				catch (UserNotFoundException e)
				{
					log.Error("Can´t find mandator", e);
				}

    			userSupportTeamDAO.DeleteAssignedSupportTeamsOfUser(_user.Id, mandator.Id);
			}

			// Each entry goes through Convert.ToInt64, so the list may hold numbers or numeric
			// strings. A non-numeric entry throws FormatException after the earlier teams have
			// already been assigned.
			for (int i = 0; i < _assignedUserSupportTeamIDs.Count; i++)
			{
				long assignedUserSupportTeamId = Convert.ToInt64(_assignedUserSupportTeamIDs[i]);
				AssignSupportTeamToUser(_user, assignedUserSupportTeamId);
			}		
		}
		
		public void DeleteAssignedUsersOfSupportTeam(SupportTeam _supportTeam)
		{
			userSupportTeamDAO.DeleteAssignedUsersOfSupportTeam(_supportTeam.Id);
		}

		public IList GetAssignedSupportTeamsUser(SupportTeam _supportTeam, string _sortField, string _sortOrder)
		{
			IList users = userSupportTeamDAO.LoadAssignedSupportTeamsUser(_supportTeam, _sortField, _sortOrder);
            
			return users;
		}
		#endregion
    }
}

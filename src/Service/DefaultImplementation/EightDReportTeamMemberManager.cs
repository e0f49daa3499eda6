/*
 * Manages which users belong to an 8D report's team, leaving storage to the injected DAO and
 * writing history entries through the injected history manager. The report owner is added along
 * the same path as other users but, being the owner, gets no team-member history entry.
 * EightDReportManager calls AddOwnerToEightDReportTeamMemberList whenever the responsible user
 * changes.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
	public class EightDReportTeamMemberManager : IEightDReportTeamMemberManager
	{
		#region Private Members
		private IEightDReportTeamMemberDAO eightDReportTeamMemberDAO = null;
		private IEightDReportHistoryEntryManager eightDReportHistoryEntryManager = null;
		#endregion Private Members

		#region Public Setters

		public IEightDReportTeamMemberDAO EightDReportTeamMemberDAO { set { eightDReportTeamMemberDAO = value; } }
		public IEightDReportHistoryEntryManager EightDReportHistoryEntryManager { set { eightDReportHistoryEntryManager = value; } }
		#endregion Public Setters

		#region IEightDReportTeamMemberManager Members
		#region Public Methods

		public bool IsUserTeamMemberOfEightDReport(EightDReport _eightDReport, User _user)
		{
			return eightDReportTeamMemberDAO.IsUserTeamMemberOfEightDReport(_eightDReport, _user);
		}

		public void AddUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user)
		{
			// Existing members are not inserted again, so no duplicates are stored. The history
			// entry below is still written for any non-owner, whether the insert happened or not.
			if (!this.IsUserTeamMemberOfEightDReport(_eightDReport, _user))
				eightDReportTeamMemberDAO.AddUserToEightDReportTeamMemeberList(_eightDReport, _user);
			if (_user.Id != _eightDReport.User.Id)
				eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnTeamMemberAdded(_eightDReport, _user);
		}

		public void RemoveUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user)
		{
			// The delete runs without a membership check, and removing any non-owner always writes
			// a removal history entry.
			eightDReportTeamMemberDAO.DeleteUserToEightDReportTeamMemeberList(_eightDReport, _user);
			if (_user.Id != _eightDReport.User.Id)
				eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnTeamMemberRemoved(_eightDReport, _user);
		}

		public void AddOwnerToEightDReportTeamMemberList(EightDReport _eightDReport)
		{
			// Membership is checked again inside AddUserToEightDReportTeamMemeberList, and because
			// the user is the owner, no history entry results.
			if (!this.IsUserTeamMemberOfEightDReport(_eightDReport, _eightDReport.User))
				this.AddUserToEightDReportTeamMemeberList(_eightDReport, _eightDReport.User);
		}

		public IList GetTeamMembersOfEightDReport(EightDReport _eightDReport)
		{
			return eightDReportTeamMemberDAO.LoadTeamMembersOfEightDReport(_eightDReport);
		}

		public DataTable GetTeamMembersOfEightDReportInDataTable(EightDReport _eightDReport, string _sortColumn, string _sortDirection)
		{
			return this.eightDReportTeamMemberDAO.LoadTeamMembersOfEightDReportIntoDataTable(_eightDReport, _sortColumn, _sortDirection);
		}
		#endregion Public Methods
		#endregion IEightDReportTeamMemberManager Members
	}
}

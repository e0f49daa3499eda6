/*
 * Declares team membership for an EightDReport. Members cover checking whether a User belongs to
 * the team, adding or removing a User, and adding the report owner. The team can be read as an
 * IList or as a DataTable sorted by the given column and direction.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IEightDReportTeamMemberManager.
    /// </summary>
    public interface IEightDReportTeamMemberManager
    {
        bool IsUserTeamMemberOfEightDReport(EightDReport _eightDReport, User _user);
        void AddUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user);
        void RemoveUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user);
        void AddOwnerToEightDReportTeamMemberList(EightDReport _eightDReport);
        IList GetTeamMembersOfEightDReport(EightDReport _eightDReport);
        DataTable GetTeamMembersOfEightDReportInDataTable(EightDReport _eightDReport, string _sortColumn, string _sortDirection);
    }
}

/*
 * Keeps the team of an 8D report in the link table tb8DReportTeamMember, one row per report and
 * user. Adding and removing each run one SQL statement through the inherited Execute. Membership
 * checks and loads read the same table joined to tbUser, either as User objects or as a sortable
 * DataTable for display.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The team of an 8D report is the rows of tb8DReportTeamMember.
    /// </summary>
    public class EightDReportTeamMemberDAO : AbstractDAO, IEightDReportTeamMemberDAO
    {
        public bool IsUserTeamMemberOfEightDReport(EightDReport _eightDReport, User _user)
        {
            // EXISTS always yields one row holding true or false, so Convert.ToBoolean gets a
            // value whether or not the pair is present.
            return Convert.ToBoolean(Scalar("SELECT EXISTS (SELECT 1 FROM tb8DReportTeamMember WHERE tb8DReport_ID = @p0 AND tbUser_ID = @p1)", _eightDReport, _user));
        }

        public void CloneEightDReportTeamMembersFromFirstToSecond(EightDReport _firstEightDReport, EightDReport _secondEightDReport)
        {
            throw new NotSupportedException();
        }

        public void AddUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user)
        {
            Execute("INSERT INTO tb8DReportTeamMember (tb8DReport_ID, tbUser_ID) VALUES (@p0, @p1)", _eightDReport, _user);
        }

        public void DeleteUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user)
        {
            // The condition matches on both ids, so every row of that report and user pair goes
            // and the report's other members stay.
            Execute("DELETE FROM tb8DReportTeamMember WHERE tb8DReport_ID = @p0 AND tbUser_ID = @p1", _eightDReport, _user);
        }

        public IList LoadTeamMembersOfEightDReport(EightDReport _eightDReport)
        {
            return LoadCollection<User>("SELECT u.* FROM tbUser u JOIN tb8DReportTeamMember tm ON tm.tbUser_ID = u.tbUser_ID WHERE tm.tb8DReport_ID = @p0 ORDER BY u.lastName, u.firstName", _eightDReport);
        }

        public DataTable LoadTeamMembersOfEightDReportIntoDataTable(EightDReport _eightDReport, string _sortColumn, string _sortDirection)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // Only the report's id is bound as a parameter, and filter.Where renders the WHERE
            // clause. Sorted then adds the requested order, with lastName as the default column.
            filter.Add("tm.tb8DReport_ID = " + filter.P(_eightDReport.Id));
            string sql = "SELECT u.tbUser_ID, u.boUserId, u.loginName, u.firstName, u.lastName, u.email, u.businessPhone, u.mobilePhone FROM tbUser u JOIN tb8DReportTeamMember tm ON tm.tbUser_ID = u.tbUser_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortDirection, "lastName", 0), filter.Values);
        }
    }
}

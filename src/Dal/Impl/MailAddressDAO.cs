using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The users a mail goes to. A case's support teams are its own team, or, while it has none,
    /// the teams of its category on its support level; the substitutes of a user are the rows of
    /// tbUser_tbSubstitute with that tbUser_ID. Users without an address are left out.
    /// </summary>
    public class MailAddressDAO : AbstractDAO, IMailAddressDAO
    {
        public IList LoadMailAddressesOfSupportTeamUsersToNotify(Case _case)
        {
            throw new NotSupportedException();
        }

        public IList LoadMailAddressesOfSupportTeamSubstitutesToNotify(Case _case)
        {
            throw new NotSupportedException();
        }

        public IList LoadMailAddressesOfSupportTeamUsersToNotifyAboutEscalation(Case _case)
        {
            throw new NotSupportedException();
        }

        public IList LoadMailAddressesOfSupportTeamSubstitutesToNotifyAboutEscalation(Case _case)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The addresses of the user's substitutes that take mail notifications.
        /// </summary>
        public IList LoadMailAddressesOfUserSubstitutesToNotify(User _user)
        {
            return Addresses(Query("SELECT DISTINCT u.email FROM tbUser u JOIN tbUser_tbSubstitute s ON s.tbSubstituteUser_ID = u.tbUser_ID "
                                   + "WHERE s.tbUser_ID = @p0 AND u.emailNotification = true AND u.email <> '' ORDER BY u.email", _user));
        }

        /// <summary>
        /// The addresses of the users who wrote a solution of the case.
        /// </summary>
        public IList LoadMailAddressesOfUsersSolvedCase(Case _case)
        {
            return Addresses(Query("SELECT DISTINCT u.email FROM tbUser u JOIN tbCaseSolution s ON s.tbUser_ID = u.tbUser_ID "
                                   + "WHERE s.tbSupportCase_ID = @p0 AND u.email <> '' ORDER BY u.email", _case));
        }

        public DataTable LoadMailAddressesOfSupportTeamRelatedUsers(Case _case, EmailTemplate _mailTemplate, Dictionary<string, string> _rightMapping, bool _substituteUsers)
        {
            string members = "SELECT ut.tbUser_ID FROM tbUser_tbSupportTeam ut WHERE ut.tbSupportTeam_ID IN ("
                             + "SELECT c.tbSupportTeam_ID FROM tbSupportCase c WHERE c.tbSupportCase_ID = @p0 AND c.tbSupportTeam_ID IS NOT NULL UNION "
                             + "SELECT ct.tbSupportTeam_ID FROM tbSupportCase c JOIN tbSupportCategory_tbSupportTeam ct ON ct.tbSupportCategory_ID = c.tbSupportCategory_ID "
                             + "JOIN tbSupportTeam t ON t.tbSupportTeam_ID = ct.tbSupportTeam_ID WHERE c.tbSupportCase_ID = @p0 AND c.tbSupportTeam_ID IS NULL AND t.tbSupportLevel_ID = c.tbSupportLevel_ID)";
            return Recipients(members, _case, _case, _mailTemplate, _rightMapping, _substituteUsers);
        }

        public DataTable LoadMailAddressesOfUsersToNotify(User _user, Case _case, EmailTemplate _mailTemplate, Dictionary<string, string> _rightMapping, bool _substituteUsers)
        {
            return Recipients("SELECT @p0::bigint", _user, _case, _mailTemplate, _rightMapping, _substituteUsers);
        }

        /// <summary>
        /// One row per user (or, with _substituteUsers, per substitute of a user) of the subquery
        /// over @p0: tbUser_ID, email, the values of the user's entry for the template in the
        /// case's category (userCategoryMailConfiguration), of the user's entry without category
        /// (userDefaultMailConfiguration) and of the template's mandator entry
        /// (mandatorMailConfiguration), NULL where there is none, and per right of the mapping
        /// whether a role of the user in the template's mandator has it (named by the alias).
        /// </summary>
        private DataTable Recipients(string _users, object _p0, Case _case, EmailTemplate _mailTemplate, Dictionary<string, string> _rightMapping, bool _substituteUsers)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.P(_p0);
            string template = filter.P(_mailTemplate), category = filter.P(_case.supportCategory);
            string entry = "(SELECT e.configurationValue FROM tbEmailConfigurationEntry e WHERE e.tbEmailTemplate_ID = " + template + " AND ";
            string sql = "SELECT r.tbUser_ID, r.email, "
                         + entry + "e.tbUser_ID = r.tbUser_ID AND e.tbSupportCategory_ID = " + category + " ORDER BY e.tbEmailConfigurationEntry_ID LIMIT 1) AS userCategoryMailConfiguration, "
                         + entry + "e.tbUser_ID = r.tbUser_ID AND e.tbSupportCategory_ID IS NULL ORDER BY e.tbEmailConfigurationEntry_ID LIMIT 1) AS userDefaultMailConfiguration, "
                         + entry + "e.tbUser_ID IS NULL AND e.tbSupportCategory_ID IS NULL ORDER BY e.tbEmailConfigurationEntry_ID LIMIT 1) AS mandatorMailConfiguration";
            foreach (KeyValuePair<string, string> right in _rightMapping)
            {
                sql += ", EXISTS (SELECT 1 FROM tbUser_tbRole ur JOIN tbRole ro ON ro.tbRole_ID = ur.tbRole_ID JOIN tbRole_tbRight rr ON rr.tbRole_ID = ro.tbRole_ID "
                       + "JOIN tbRight ri ON ri.tbRight_ID = rr.tbRight_ID WHERE ur.tbUser_ID = r.tbUser_ID AND ri.boRightId = " + filter.P(right.Key)
                       + " AND ro.tbMandator_ID = (SELECT tbMandator_ID FROM tbEmailTemplate WHERE tbEmailTemplate_ID = " + template + ")) AS " + right.Value;
            }
            string users = _substituteUsers ? "SELECT s.tbSubstituteUser_ID FROM tbUser_tbSubstitute s WHERE s.tbUser_ID IN (" + _users + ")" : _users;
            return Query(sql + " FROM tbUser r WHERE r.tbUser_ID IN (" + users + ") AND r.email <> '' ORDER BY r.tbUser_ID", filter.Values);
        }

        private static IList Addresses(DataTable _table)
        {
            ArrayList addresses = new ArrayList();
            foreach (DataRow row in _table.Rows) addresses.Add(Convert.ToString(row["email"]));
            return addresses;
        }
    }
}

/*
 * Declares user and support team links: listing, single assign or delete, and bulk replace by id
 * list.
 */
using System;
using System.Collections;

using CalsaVel.Domain;
using System.Collections.Generic;

namespace CalsaVel.Service
{
    public interface IUserSupportTeamManager
    {
        /// <summary>
        /// The assigned list is passed in, pairing with GetAssignedUserSupportTeams below.
        /// </summary>
        IList GetAvailableUserSupportTeams(User _user, IList _assignedUserSupportTeams);

        IList GetAssignedUserSupportTeams(User _user);

        IList GetAssignedUserSupportTeamsOverAllMandators(User _user);

        void AssignSupportTeamToUser(User _user, long _supportTeamId);

        void DeleteAssignSupportTeamToUser(User _user, long _supportTeamId);

        void UpdateAssignedUserSupportTeams(User _user, IList _assignedUserSupportTeamIDs);

        void DeleteAssignedUsersOfSupportTeam(SupportTeam _supportTeam);

        /// <summary>
        /// Team-to-user direction, sorted by a string field and order.
        /// </summary>
        IList GetAssignedSupportTeamsUser(SupportTeam _supportTeam, String _sortField, string _sortOrder);
    }
}

using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Support
{
    /// <summary>
    /// Represents class container of parameters by which user records are filtered.
    /// </summary>
    [Serializable]
    public class UserSearchParams
    {
        /// <summary>
        /// Status Empty
        /// </summary>
        public const int StatusEmpty = -2;

        /// <summary>
        /// Role Empty
        /// </summary>
        public const long RoleEmpty = -1;

        /// <summary>
        /// The sentinels RoleEmpty (-1) and StatusEmpty (-2) mean "do not filter" on role and
        /// status. Deleted users are left out by default.
        /// </summary>
        public UserSearchParams()
        {
            this.RoleID = RoleEmpty;
            this.Status = StatusEmpty;
            this.OmitDeleted = true;
        }

        public string[] NamesList { get; set; }
        public string[] UserQuickSearch { get; set; }
        public string Discriminator { get; set; }
        public string LoginName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public long RoleID { get; set; }
        public int Status { get; set; }
        public bool OmitDeleted { get; set; }
        /// <summary>
        /// Determines weather it omits all logged in or not-logged in users
        /// </summary>
        public bool LoggedInOnly { get; set; }
        /// <summary>
        /// Users for which we want to check if the are logged in
        /// </summary>
        public IList LoggedInUserList { get; set; }
        /// <summary>
        /// Sort column and columns basead on which UserSearchResult is sorted
        /// </summary>
        public string SortColumn { get; set; }
        /// <summary>
        /// ASC or DESC flag depending of sort direction
        /// </summary>
        public string SortDirection { get; set; }
    }
}

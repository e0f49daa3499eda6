/*
 * Holds only a nested enum with two values, SupportTeam and Role.
 */
namespace CalsaVel.Domain
{
    public class AssignmentUserType
    {
        public enum UserAssignment
        {
            SupportTeam,
            Role
        }
    }
}

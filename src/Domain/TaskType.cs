/*
 * Single-letter string codes for task types, with a full list and a display-name lookup; the
 * private constructor and the sealed modifier leave only the static members usable.
 */
namespace CalsaVel.Domain
{
    public sealed class TaskType
    {
        /// <summary>
        /// These are const, which lets TaskStatus use them as switch case labels. Matching is
        /// case-sensitive, so "A" is not Malfunction.
        /// </summary>
        public const string Malfunction = "a";
        public const string ChangeManagement = "c";
        public const string Maintenance = "w";
        public const string UserDefined = "u";
        public const string TechnicianAppointment = "t";
        public const string StandBy = "s";

        private TaskType()
        {

        }

        public static string[] TaskTypes
        {
            // Returns a fresh array on each call, so callers may change it freely; StandBy comes
            // last.
            get { return new string[] { TaskType.Malfunction, TaskType.ChangeManagement, TaskType.Maintenance, TaskType.UserDefined, TaskType.TechnicianAppointment, TaskType.StandBy }; }
        }

        public static string getName(string taskType)
        {
            switch (taskType)
            {
                case Malfunction:
                    return "Malfunction";
                case ChangeManagement:
                    return "ChangeManagement";
                case Maintenance:
                    return "Maintenance";
                case UserDefined:
                    return "UserDefined";
                case TechnicianAppointment:
                    return "TechnicianAppointment";
                case StandBy:
                    return "StandBy";
                default:
                    return string.Empty;
            }
        }

    }
}

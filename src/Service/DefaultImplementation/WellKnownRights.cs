/*
 * Holds the right names for 8D report responsibility and supervision as constants, so every caller
 * uses identical strings.
 */
namespace CalsaVel.Service.DefaultImplementation
{
    public sealed class WellKnownRights
    {
        public const string EightDReportInternalResponsibleRightName = "8DReport.Responsible.Internal";
        public const string EightDReportExternalResponsibleRightName = "8DReport.Responsible.External";
        public const string EightDReportSupervisorRightName = "8DReport.Supervisor";
    }
}

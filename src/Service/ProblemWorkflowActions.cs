/*
 * Named string constants for the actions of the problem workflow. Eight values, among them
 * CancelAction, PushToPoolAction and SetDateConsideredFinished, are the same text as in
 * CaseWorkflowActions, so a bare string does not show which workflow it came from.
 */
namespace CalsaVel.Service
{
    /// <summary>
    /// Holds constants which are defined in ProblemWorkflow.def.xml
    /// </summary>
    public class ProblemWorkflowActions
    {
        /// <summary>
        /// This value has no Action suffix.
        /// </summary>
        public const string AssignToMeFromReadOnly = "AssignToMeFromReadOnly";

        public const string CancelAction = "CancelAction";

        public const string CloseProblemAction = "CloseProblemAction";

        public const string CreateProblemAction = "CreateProblemAction";

        public const string CreateKBAFromProblemAction = "CreateKBAFromProblemAction";

        /// <summary>
        /// The field name ends in Action, but the value is "ManageProblemRelations".
        /// </summary>
        public const string ManageProblemRelationsAction = "ManageProblemRelations";

        public const string MarkProblemAsDuplicateAction = "MarkProblemAsDuplicateAction";

        public const string PushToPoolAction = "PushToPoolAction";

        public const string ReadOnlyAction = "ReadOnlyAction";

        public const string RejectProblemAction = "RejectProblemAction";

        public const string ReopenProblemAction = "ReopenProblemAction";

        public const string ResumeEscalationAction = "ResumeEscalationAction";

        public const string SaveAndAssignToMeAction = "SaveAndAssignToMeAction";

        public const string SendEmailAction = "SendEmailAction";

        public const string SolveProblemAction = "SolveProblemAction";

        public const string SuspendEscalationAction = "SuspendEscalationAction";

        public const string SetDateConsideredFinished = "SetDateConsideredFinished";

        public const string CreateEightDReportAction = "CreateEightDReportAction";
    }
}

/*
 * Named string constants for the actions of the case workflow, so code can pass or compare an
 * action by a compiled name instead of a literal. Every field is a public const string, so its
 * value is copied into each assembly that uses it at build time. Changing a value therefore means
 * rebuilding those callers as well. Most values equal their field name, but not all.
 */
namespace CalsaVel.Service
{
    /// <summary>
    /// Holds constants which are defined in CaseWorkflow.def.xml
    /// </summary>
    public class CaseWorkflowActions
    {
        public const string AssignSupportTeamAction = "AssignSupportTeamAction";
        public const string AssignToMeAction = "AssignToMeAction";
        /// <summary>
        /// The same text, "CancelAction", is also held by ProblemWorkflowActions and
        /// KnowledgeBaseArticleWorkflowActions, so the string alone does not tell which workflow an
        /// action belongs to.
        /// </summary>
        public const string CancelAction = "CancelAction";
        public const string CaseDebitManagementAction = "CaseDebitManagementAction";
		public const string CaseInvoiceManagementAction = "CaseInvoiceManagementAction";
        public const string CloseCaseAction = "CloseCaseAction";
        public const string CreateCaseAction = "CreateCaseAction";
        /// <summary>
        /// The field name lacks the Action suffix but the value has it: CreateDocument holds
        /// "CreateDocumentAction".
        /// </summary>
        public const string CreateDocument = "CreateDocumentAction";
        public const string CreateKBAFromCaseAction = "CreateKBAFromCaseAction";
        public const string CreateProblemFromCaseAction = "CreateProblemFromCaseAction";
        public const string CreateRemoteCaseAction = "CreateRemoteCaseAction";
        public const string PushToPoolAction = "PushToPoolAction";
        public const string ReadOnlyAction = "ReadOnlyAction";
        public const string RejectCaseAction = "RejectCaseAction";
        public const string ReopenCaseAction = "ReopenCaseAction";
        public const string ResetMessageCustomerAction = "ResetMessageCustomerAction";
        public const string ResumeEscalationAction = "ResumeEscalationAction";
        public const string SendEmailAction = "SendEmailAction";
        public const string SendToNextLevelAction = "SendToNextLevelAction";
        /// <summary>
        /// Unlike most values here, this one has no Action suffix; ProblemWorkflowActions holds the
        /// same text.
        /// </summary>
        public const string SetDateConsideredFinished = "SetDateConsideredFinished";
        public const string SetFirstQualifiedResponseAction = "SetFirstQualifiedResponseAction";
        public const string SetMessagedAction = "SetMessagedAction";
        public const string SolveCaseAction = "SolveCaseAction";
        public const string SuspendEscalationAction = "SuspendEscalationAction";
        public const string CreateQuotationAction = "CreateQuotationAction";
        public const string PrintAction = "PrintAction";
        public const string CreateEightDReportAction = "CreateEightDReportAction";
        public const string CreateSapServiceNotificationAction = "CreateSapServiceNotificationAction";
    }
}

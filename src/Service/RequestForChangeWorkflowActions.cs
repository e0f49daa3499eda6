namespace CalsaVel.Service
{
    /// <summary>
    /// Action names used by the request-for-change workflow. Callers compare against these strings,
    /// so changing a value changes which action matches.
    /// </summary>
    public class RequestForChangeWorkflowActions
    {
        public const string AcceptAction = "AcceptAction";
        public const string BackToPoolAction = "BackToPoolAction";
        public const string BackToPoolAndSaveAction = "BackToPoolAndSaveAction";
        public const string CancelAction = "CancelAction";
        public const string CloseAction = "CloseAction";
        public const string CompleteAction = "CompleteAction";
        /// <summary>
        /// Has the same value as CompleteAction, so the two cannot be told apart by value.
        /// </summary>
        public const string FailAction = "CompleteAction";
        
        /// <summary>
        /// The action to be performed when creating the request for change in the first kat dialog.
        /// </summary>
        public const string Kat0Action = "Kat0Action";

        public const string ReadOnlyAction = "ReadOnlyAction";
        public const string RejectAction = "RejectAction";

        /// <summary>
        /// The action to remove the requestforchange - problem relation.
        /// </summary>
        public const string RemoveProblemRelationAction = "RemoveProblemRelationAction";

        public const string SaveAction = "SaveAction";

        public const string SaveKat0Action = "SaveKat0Action";
        public const string SelectCategoryAction = "SelectCategoryAction";
        public const string CreateChangeAction = "CreateChangeAction";
        public const string AddToChangeAction = "AddToChangeAction";
    }
}

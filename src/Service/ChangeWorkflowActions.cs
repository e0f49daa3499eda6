/*
 * Holds the string constants that identify change workflow actions. They are compile-time
 * constants, so any assembly that uses them embeds the literal values and must be rebuilt when a
 * value here changes.
 */
namespace CalsaVel.Service
{
    public class ChangeWorkflowActions
    {
        public const string AcceptAction = "AcceptAction";
        public const string BackToPoolAction = "BackToPoolAction";
        public const string BackToPoolAndSaveAction = "BackToPoolAndSaveAction";
        public const string CancelAction = "CancelAction";
        public const string CloseAction = "CloseAction";
        public const string CompleteAction = "CompleteAction";
        public const string FailAction = "CompleteAction";
        public const string ReadOnlyAction = "ReadOnlyAction";
        public const string RejectAction = "RejectAction";
        public const string SaveAction = "SaveAction";
        public const string SaveKat0Action = "SaveKat0Action";
        public const string SelectCategoryAction = "SelectCategoryAction";
    }
}

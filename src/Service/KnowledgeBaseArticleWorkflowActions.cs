/*
 * Named string constants for the actions of the knowledge base article workflow. Most values equal
 * their field name, but two are shorter than it.
 */
namespace CalsaVel.Service
{
    /// <summary>
    /// Holds constants which are defined in KnowledgeBaseArticleWorkflow.def.xml
    /// </summary>
    public class KnowledgeBaseArticleWorkflowActions
    {
        /// <summary>
        /// Field name and value differ: RejectKBAAction holds "RejectKBA", and PublishKBAAction
        /// below holds "PublishKBA".
        /// </summary>
        public const string RejectKBAAction = "RejectKBA";
        public const string PublishKBAAction = "PublishKBA";
	    public const string DeleteAction = "DeleteAction";
        public const string CloseAction = "CloseAction";
        public const string EditAction = "EditAction";
        public const string SaveAction = "SaveAction";
        public const string CancelAction = "CancelAction";
    }
}

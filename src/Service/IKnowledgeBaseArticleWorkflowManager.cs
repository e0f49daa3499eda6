/*
 * Declares the knowledge base article workflow: which follow-up actions apply to an article,
 * depending on edit mode, and whether access to it is allowed.
 */
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;


namespace CalsaVel.Service
{
    /// <summary>
    /// Interface for the KnowledgeBaseArticle Workflow.
    /// </summary>
    public interface IKnowledgeBaseArticleWorkflowManager
    {
        IList GetFollowUpActions(KnowledgeBaseArticle _kba, bool isInEditMode);

       bool checkIfAccessAllowed(KnowledgeBaseArticle _kba);
    }
}

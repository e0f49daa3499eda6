/*
 * Builds the problem and knowledge base article list for a case. It first looks up the case's
 * configuration items through the configuration item manager, then hands the case and those items
 * to the DAO, which returns the list as a DataTable. Both dependencies are set through write-only
 * properties and must be injected before the call.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class ProblemAndKnowledgeBaseArticleListManager : IProblemAndKnowledgeBaseArticleListManager
    {
        private IProblemAndKnowledgeBaseArticleDAO problemAndKnowledgeBaseArticleDAO;
        private IConfigurationItemManager configurationItemManager;

        public IConfigurationItemManager ConfigurationItemManager
        {
            set { configurationItemManager = value; }
        }

        public IProblemAndKnowledgeBaseArticleDAO ProblemAndKnowledgeBaseArticleDAO
        {
            set { problemAndKnowledgeBaseArticleDAO = value; }
        }

        public DataTable GetProblemAndKnowledgeBaseArticleListByCase(Case _case)
        {
            IList configurationItemsOfCase = configurationItemManager.GetConfigurationItemsOfCase( _case );

            return problemAndKnowledgeBaseArticleDAO.LoadProblemAndKnowledgeBaseArticleListByCase( _case, configurationItemsOfCase );
        }
    }
}

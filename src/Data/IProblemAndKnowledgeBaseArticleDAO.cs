using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for ProblemAndKnowledgeBaseArticles
	/// </summary>
	public interface IProblemAndKnowledgeBaseArticleDAO {
		/// <summary>
		/// Loads all KBAs of the current Problems
		/// </summary>
		/// <param name="_case">Source Case</param>
		/// <param name="_cis">CIs of Incident</param>
		/// <returns>DataTable of KBAs</returns>
		DataTable LoadProblemAndKnowledgeBaseArticleListByCase(Case _case, IList _cis);
	}
}

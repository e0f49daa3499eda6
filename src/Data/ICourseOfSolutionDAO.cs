using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides methods for Course of Solution.
	/// </summary>
	public interface ICourseOfSolutionDAO
	{
		/// <summary>
		/// Returns the case's course of solution as a DataTable, sorted by _sort and limited by
		/// _top.
		/// </summary>
		DataTable LoadCaseCourseOfSolution(Case _case, 
			string _sort, 
			int _top, 
			CourseOfSolutionIncludePrivate _includePrivate, 
			bool _includeProblemDescription);		
    }
}

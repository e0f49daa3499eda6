/*
 * Provides three entry points to one DAO query for a case's course of solution. They differ only
 * in the sort, row count and final flag they pass through.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Default Implementation of ICourseOfSolutionManager
	/// </summary>
	public class CourseOfSolutionManager : ICourseOfSolutionManager
	{
		#region Delegates

		private ICourseOfSolutionDAO courseOfSolutionDAO;

		public ICourseOfSolutionDAO CourseOfSolutionDAO
		{
			set { this.courseOfSolutionDAO = value; }
		}

		#endregion

		#region ICourseOfSolutionManager Members

		public DataTable LoadCaseCourseOfSolutionWithoutProblemDescription( Case _case, int _top, CourseOfSolutionIncludePrivate _includePrivate)
		{
			// Passes a null sort and false as the last DAO argument, whereas both other overloads
			// pass true.
			return courseOfSolutionDAO.LoadCaseCourseOfSolution(_case, null, _top, _includePrivate, false);
		}

		public DataTable LoadCaseCourseOfSolution(Case _case, string _sort, int _top, CourseOfSolutionIncludePrivate _includePrivate)
		{
			return courseOfSolutionDAO.LoadCaseCourseOfSolution(_case, _sort, _top, _includePrivate, true);
		}

		public DataTable LoadCaseCourseOfSolution(Case _case, string _sort, CourseOfSolutionIncludePrivate _includePrivate)
		{
			// Has no row-count parameter and passes -1 as the DAO's top argument.
			return courseOfSolutionDAO.LoadCaseCourseOfSolution(_case, _sort, -1, _includePrivate , true);
		}


		#endregion
	}
}

/*
 * Declares loading a case's course of solution as a DataTable, with overloads taking a sort
 * string, a _top count and a CourseOfSolutionIncludePrivate setting. One variant leaves out the
 * problem description and takes no sort.
 */
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	public interface ICourseOfSolutionManager {
		DataTable LoadCaseCourseOfSolutionWithoutProblemDescription(
			Case _case,
			int _top,
			CourseOfSolutionIncludePrivate _includePrivate
			);

		DataTable LoadCaseCourseOfSolution(
			Case _case,
			string _sort,
			int _top,
			CourseOfSolutionIncludePrivate _includePrivate
			);

		DataTable LoadCaseCourseOfSolution(
			Case _case,
			string _sort,
			CourseOfSolutionIncludePrivate _includePrivate
			);
	}
}

namespace CalsaVel.Domain
{
	/// <summary>
	/// Enumeration of all possible incident start pages
	/// </summary>
	public enum UserStartPageIncidentEnm
	{
		/// <summary>
		/// The numeric values of these members may be stored as users' start page choices, so
		/// existing numbers must not be renumbered.
		/// </summary>
		SystemStandard = 0,
		/// <summary>
		/// Opens the problem description view.
		/// </summary>
		ProblemDescription = 1,
		/// <summary>
		/// Opens the course of solution view.
		/// </summary>
		CourseOfSolution = 2,
		/// <summary>
		/// Opens the tasks view.
		/// </summary>
		Tasks = 3,
		/// <summary>
		/// Opens the history view.
		/// </summary>
		History = 4,
		/// <summary>
		/// Opens the relations view.
		/// </summary>
		Relations = 5,
        /// <summary>
        /// Opens the technician view, and is the highest value so far. New pages should take the
        /// next free number.
        /// </summary>
        Technician = 6
    }
}

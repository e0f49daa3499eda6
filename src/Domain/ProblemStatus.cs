/*
 * Holds the integer status codes stored in Case.caseStatus, with an array of the codes and a
 * lookup from a code to its display name.
 */
namespace CalsaVel.Domain
{
	/// <summary>
	/// Status constants are used to simplify programming.
	/// </summary>
	public sealed class ProblemStatus
	{
		public const int Undefined = -1;

		public const int Open      = 0;
		public const int Solved    = 1;
		public const int Messaged  = 2;
		public const int Closed    = 3;

		public const int Invoiced  = 4;
		public const int Deleted   = 5;

		public const int Rejected  = 6;
		public const int OnHold    = 7;

		private ProblemStatus()	{}

		/// <summary>
		/// Builds a new array on each call, so callers can change it freely. It lists the eight
		/// codes 0 to 7 and leaves out Undefined, which getName still names.
		/// </summary>
		public static int[] ProblemStatuses
		{
			get
			{
				int[] problemStatuses =
					{Open, Solved, Messaged, Closed, Invoiced, Deleted, Rejected, OnHold};

				return problemStatuses;
			}
		}

		public static string getName(int _status)
		{
			switch(_status)
			{
				case Undefined:
					return "Undefined";
				case Open:
					return "Open";
				case Solved:
					return "Solved";
				case Messaged:
					return "Messaged";
				case Closed:
					return "Closed";
				case Invoiced:
					return "Invoiced";
				case Deleted:
					return "Deleted";
				case Rejected:
					return "Rejected";
				case OnHold:
					return "OnHold";
				// Any code outside -1 to 7, such as 8, returns an empty string rather than
				// throwing.
				default:
					return string.Empty;
			}
		}
	}
}

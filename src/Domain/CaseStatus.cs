/*
 * Gives case statuses as int constants from -1 to 5 and turns each one into a fixed English name.
 * getName returns string.Empty for any other value, so getName(6) yields an empty string.
 */
namespace CalsaVel.Domain {
	public static class CaseStatus {
		public const int Undefined = -1;
		public const int Open = 0;
		public const int Solved = 1;
		public const int Messaged = 2;
		public const int Closed = 3;
		public const int Invoiced = 4;
		public const int OnHold = 5;

		public static int[] CaseStatuses {
			get {
				return new int[] { Open, Solved, Messaged, Closed, Invoiced, OnHold, Undefined };
			}
		}

		/// <summary>
		/// Holds the same values as CaseStatuses but without Undefined. Both properties build a new
		/// array on each call, so a caller may change the result without affecting anyone else.
		/// </summary>
		public static int[] CaseStatusesValid {
			get {
				return new int[] { Open, Solved, Messaged, Closed, Invoiced, OnHold };
			}
		}


		public static string getName( int _status ) {
			switch ( _status ) {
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
				case OnHold:
					return "OnHold";
				default:
					return string.Empty;
			}
		}
	}
}

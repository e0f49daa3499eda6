/*
 * Change and release statuses as int constants from -1 to 11, grouped into three arrays that are
 * built fresh on each call. getName returns a name for each constant and string.Empty for any
 * unknown value, so getName(12) yields an empty string.
 */
namespace CalsaVel.Domain {
	public sealed class ChangeStatus {
		public const int ALL = -1;
		public const int UNKNOWN = 0;
		public const int PROPOSED = 1;
		public const int APPROVED = 2;
		public const int PIR = 3;
		public const int PARTIALLY_COMPLETED = 4;
		public const int COMPLETED = 5;
		public const int FAILED = 6;
		public const int CLOSED = 7;
		public const int DELETED = 8;
		public const int PLANNED = 9;
		public const int PRODUCTION = 10;
		public const int QA = 11;

		/// <summary>
		/// The private constructor means the class only serves its constants and static members.
		/// </summary>
		private ChangeStatus() {
		}

		/// <summary>
		/// Holds -1 to 9 in order, so PRODUCTION and QA are not in it.
		/// </summary>
		public static int[] AllChangeStatuses {
			get {
				return new int[]{ ALL, UNKNOWN, PROPOSED, APPROVED, PIR, PARTIALLY_COMPLETED, COMPLETED, FAILED, CLOSED, DELETED, PLANNED };
			}
		}

		/// <summary>
		/// Leaves out ALL, UNKNOWN, DELETED, PRODUCTION and QA.
		/// </summary>
		public static int[] ChangeStatuses {
			get {
				return new int[]{ PROPOSED, APPROVED, PIR, PARTIALLY_COMPLETED, COMPLETED, FAILED, CLOSED, PLANNED };
			}
		}

		/// <summary>
		/// Holds ALL plus PLANNED, PRODUCTION and QA. PLANNED is the only one of these also found
		/// in ChangeStatuses.
		/// </summary>
		public static int[] ReleaseStatuses {
			get {
				return new int[]{ ALL, PLANNED, PRODUCTION, QA };
			}
		}

		public static string getName( int _status ) {
			switch ( _status ) {
				case ALL:
					return "All";
				case UNKNOWN:
					return "Unknown";
				case PROPOSED:
					return "Proposed";
				case APPROVED:
					return "Approved";
				case PIR:
					return "PIR";
				case PARTIALLY_COMPLETED:
					return "PartiallyCompleted";
				case COMPLETED:
					return "Completed";
				case FAILED:
					return "Failed";
				case CLOSED:
					return "Closed";
				case DELETED:
					return "Deleted";
				case PLANNED:
					return "Planned";
				case PRODUCTION:
					return "Production";
				case QA:
					return "QA";
				default:
					return string.Empty;
			}
		}
	}
}

/*
 * Configuration item statuses from 0 to 3, DELETED through SYNCHRONIZED, listed in an array built
 * fresh on each call. getName names each one and gives string.Empty for any value outside that
 * range, such as -1.
 */
namespace CalsaVel.Domain {
	public static class ConfigurationItemStatus {
		public const int DELETED = 0;
		public const int UNCHANGED = 1;
		public const int CHANGED = 2;
		public const int SYNCHRONIZED = 3;

		public static int[] ConfigurationItemStatuses {
			get {
				return new int[]{ DELETED, UNCHANGED, CHANGED, SYNCHRONIZED };
			}
		}

		public static string getName( int _status ) {
			switch ( _status ) {
				case DELETED:
					return "Deleted";
				case UNCHANGED:
					return "Unchanged";
				case CHANGED:
					return "Changed";
				case SYNCHRONIZED:
					return "Synchronized";
				default:
					return string.Empty;
			}
		}
	}
}

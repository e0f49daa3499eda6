/*
 * Four change priorities from 0 to 3, each with a display name. getName labels Immediate as Urgent
 * and returns string.Empty for any value outside 0 to 3.
 */
namespace CalsaVel.Domain {
	public sealed class ChangePriority {
		public const int Low = 0;
		public const int Medium = 1;
		public const int High = 2;
		public const int Immediate = 3;

		private ChangePriority() {
		}

		public static int[] ChangePriorities {
			get {
				return new int[]{ Low, Medium, High, Immediate };
			}
		}

		public static string getName( int _priority ) {
			switch ( _priority ) {
				case Low:
					return "Low";
				case Medium:
					return "Medium";
				case High:
					return "High";
				case Immediate:
					return "Urgent";
				default:
					return string.Empty;
			}
		}
	}
}

/*
 * Two inheritance values, Parent as 0 and Child as 1, listed in an array built fresh on each call.
 * getName names each one and returns string.Empty for any other int.
 */
namespace CalsaVel.Domain {
	public sealed class ConfigurationItemInheritanceType {
		public const int Parent = 0;
		public const int Child = 1;

		private ConfigurationItemInheritanceType() {
		}

		public static int[] ConfigurationItemInheritanceTypes {
			get {
				return new int[]{ Parent, Child };
			}
		}

		public static string getName( int _configurationItemInheritanceType ) {
			switch ( _configurationItemInheritanceType ) {
				case Parent:
					return "Parent";
				case Child:
					return "Child";
				default:
					return string.Empty;
			}
		}
	}
}

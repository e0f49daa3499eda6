/*
 * Two relation types, normal as 0 and critical as 1. getName tests critical first, returns the
 * capitalised names, and gives string.Empty for anything else, so getName(2) is empty.
 */
namespace CalsaVel.Domain {
	public sealed class ConfigurationItemRelationType {
		public const int normal = 0;
		public const int critical = 1;

		private string name = string.Empty;

		private ConfigurationItemRelationType() {
		}

		public static int[] ConfigurationItemRelationTypes {
			get {
				return new int[] { normal, critical };
			}
		}

		public static string getName( int _configurationItemRelationType ) {
			switch ( _configurationItemRelationType ) {
				case critical:
					return "Critical";
				case normal:
					return "Normal";
				default:
					return string.Empty;
			}
		}
	}
}

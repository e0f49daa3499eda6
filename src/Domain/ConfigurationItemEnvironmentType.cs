/*
 * Environment types are stored as German string constants and offered as a fresh five-element
 * array. getName switches on the exact string to return an English name. A value that differs in
 * case or spacing, or a null, falls to the default and yields string.Empty.
 */
namespace CalsaVel.Domain {
	public sealed class ConfigurationItemEnvironmentType {
		public const string Development = "Entwicklungssystem";
		public const string Test = "Testsystem";
		public const string Integration = "Integrationssystem";
		public const string Consolidation = "Konsolidierungssystem";
		public const string Production = "Produktivsystem";

		private ConfigurationItemEnvironmentType() {
		}

		public static string[] ConfigurationItemEnvironmentTypes {
			get {
				return new string[]{ Development, Test, Integration, Consolidation, Production };
			}
		}

		public static string getName( string _configurationItemEnvironmentType ) {
			switch ( _configurationItemEnvironmentType ) {
				case Development:
					return "Development";
				case Test:
					return "Test";
				case Integration:
					return "Integration";
				case Consolidation:
					return "Consolidation";
				case Production:
					return "Production";
				default:
					return string.Empty;
			}
		}
	}
}

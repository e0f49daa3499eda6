namespace CalsaVel.Domain
{
    /// <summary>
    /// The measure types of a 8d report.
    /// </summary>
	public class EightDReportMeasureType
	{
        /// <summary>
        /// D3 to D7 are the only 8D disciplines that take measures here; the constructor is private
        /// so the class only serves as a holder of constants.
        /// </summary>
        public const string D3 = "D3";
        public const string D4 = "D4";
        public const string D5 = "D5";
        public const string D6 = "D6";
        public const string D7 = "D7";

		private EightDReportMeasureType()
		{
		}
	}
}

namespace CalsaVel.Support
{
    /// <summary>
    /// Parsing helpers that fall back to a given value.
    /// </summary>
    public static class ParserUtils
    {
        /// <summary>
        /// Parses _value in the current culture; null or unparsable text returns _default.
        /// </summary>
        public static decimal GetDecimal(string _value, decimal _default)
        {
            decimal result;
            return decimal.TryParse(_value, out result) ? result : _default;
        }
    }
}

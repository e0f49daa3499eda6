namespace CalsaVel.Domain
{
    /// <summary>
    /// Single-letter codes are what discriminator stores; changing one breaks existing rows.
    /// </summary>
    public sealed class KnowledgeBaseArticleType
    {
        public const string KBA = "A";
        public const string KnownError = "E";

        // Utility class cannot be instantiated
        private KnowledgeBaseArticleType() { }

        /// <summary>
        /// Returns all the KBA types as an array
        /// </summary>
        /// <returns>Array of KBA types constants in the form string[]</returns>
        public static string[] KnowledgeBaseArticleTypeList
        {
            get { return new string[] { KBA, KnownError }; }
        }

        /// <summary>
        /// A case-sensitive match, so "a" is not recognized and yields an empty string.
        /// </summary>
        public static string GetName(string _KnowledgeBaseArticleType)
        {
            switch (_KnowledgeBaseArticleType)
            {
                case KBA: return "KBA";
                case KnownError: return "KnownError";
            }
            return string.Empty;
        }
    }
}

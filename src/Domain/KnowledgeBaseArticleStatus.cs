/*
 * Defines integer status codes for knowledge base articles and maps each listed code to a display
 * name.
 */
namespace CalsaVel.Domain
{
    public static class KnowledgeBaseArticleStatus
    {
        public const int Unknown = -1;
        public const int Proposed = 0;
        public const int Published = 1;
        public const int Deleted = 2;
        public const int Rejected = 3;
        public const int Closed = 4;

        /// <summary>
        /// Built fresh on each get. Unknown (-1) is left out, so the list holds the five codes 0 to
        /// 4 in ascending order.
        /// </summary>
        public static int[] KnowledgeBaseArticleStatusList
        {
            get
            {
                return new int[]
			       	{
			       		Proposed,
			       		Published,
			       		Deleted,
			       		Rejected,
			       		Closed
			       	};
            }
        }

        /// <summary>
        /// Unknown and any unlisted code fall through the switch to an empty string. For example,
        /// GetName(3) gives "Rejected" and GetName(-1) gives "".
        /// </summary>
        public static string GetName(int _knowledgeBaseArticleStatus)
        {
            switch (_knowledgeBaseArticleStatus)
            {
                case (Proposed): return "Proposed";
                case (Published): return "Published";
                case (Deleted): return "Deleted";
                case (Rejected): return "Rejected";
                case (Closed): return "Closed";
            }
            return string.Empty;
        }
    }
}

/*
 * Lists integer codes for how one support case relates to another. Two static helpers go with
 * them: one gives the code as seen from the other case's side, and one gives a code's name.
 */
namespace CalsaVel.Domain
{
    public class CaseRelation
    {
        public const int Undefined = -1;
        public const int RelatedTo = 0;
        public const int ParentOf = 1;
        public const int ChildOf = 2;
        public const int DuplicateOf = 3;
        public const int HasDuplicate = 4;

        private CaseRelation()
        {
        }
        
        /// <summary>
        /// Builds a new array on each call and leaves out Undefined, so a caller may change the
        /// array freely.
        /// </summary>
        public static int[] CaseRelations
        {
            get { return new int[] { RelatedTo, ParentOf, ChildOf, DuplicateOf, HasDuplicate }; }
        }
        
        /// <summary>
        /// Swaps ParentOf 1 with ChildOf 2, and DuplicateOf 3 with HasDuplicate 4. RelatedTo,
        /// Undefined and unknown codes come back unchanged, so 0 gives 0.
        /// </summary>
        public static int getReverse(int relation)
        {
            if (relation == ParentOf)
            {
                return ChildOf;
            }
            if (relation == ChildOf)
            {
                return ParentOf;
            }
            if (relation == DuplicateOf)
            {
                return HasDuplicate;
            }
            if (relation == HasDuplicate)
            {
                return DuplicateOf;
            }
            
            return relation;
        }
        
        public static string getName(int relation)
        {
            switch (relation)
            {
                case Undefined:
                    return "Undefined";
                case RelatedTo:
                    return "RelatedTo";
                case ParentOf:
                    return "ParentOf";
                case ChildOf:
                    return "ChildOf";
                case DuplicateOf:
                    return "DuplicateOf";
                case HasDuplicate:
                    return "HasDuplicate";
                // An unknown code yields an empty string, not an exception.
                default:
                    return string.Empty;
            }
        }
    }
}

/*
 * Defines integer codes for salutations, from Undefined (-1) through Prof (3), and a lookup from
 * code to English label. The private constructor keeps the class from being instantiated.
 */
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    public class Salutation
    {
        private Salutation()
        {
        }

        public const int Undefined = -1;
        public const int Mr = 0;
        public const int Mrs = 1;
        public const int Dr = 2;
        public const int Prof = 3;


        public static int[] Salutations
        {
            get
            {
                // A new array is built on every read, in constant order, so a caller that changes
                // it cannot affect later callers.
                return new int[]{Undefined
                    ,Mr
                    ,Mrs
                    ,Dr
                    ,Prof
                };
            }
        }

        
         public static string GetName( int _salutation)
         {
            switch( _salutation)
            {
		        case Undefined : return "Undefined";
		        case Mr : return "Mr" ;
		        case Mrs : return "Mrs"  ;
		        case Dr : return "Dr"  ;
		        case Prof : return "Prof" ;		
				// Any code outside the five constants maps to string.Empty. For example,
				// GetName(4) takes this branch.
				default   : return string.Empty;
            }
         }

    }

}

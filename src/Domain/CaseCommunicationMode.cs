/*
 * Defines integer codes for case communication modes in a class that cannot be instantiated, plus
 * an array of the selectable codes and a lookup from code to constant name.
 */
using System;

namespace CalsaVel.Domain
{
    public sealed class CaseCommunicationMode
    {
        public const int Undefined = -1;
        public const int None = 0;
        public const int CustomerAndAssociate = 1;
        public const int OnlyAssociate = 2;
        public const int OnlyCustomer = 3;

        private CaseCommunicationMode() { }

        /// <summary>
        /// Builds a new array on each call, in the order 3, 1, 2, 0; Undefined is left out.
        /// </summary>
        public static int[] CaseCommunicationModes
        {
            get { return new int[] { CaseCommunicationMode.OnlyCustomer, 
                                      CaseCommunicationMode.CustomerAndAssociate, 
                                      CaseCommunicationMode.OnlyAssociate, 
                                      CaseCommunicationMode.None }; }
        }

        /// <summary>
        /// Returns the constant's name for a code, e.g. 2 gives "OnlyAssociate"; any value outside
        /// -1 to 3 gives String.Empty.
        /// </summary>
        public static String getName(int _status)
        {
            switch (_status)
            {
                case Undefined:
                    return "Undefined";
                case None:
                    return "None";
                case CustomerAndAssociate:
                    return "CustomerAndAssociate";
                case OnlyAssociate:
                    return "OnlyAssociate";
                case OnlyCustomer:
                    return "OnlyCustomer";
            }
            return String.Empty;
        }
    }
}

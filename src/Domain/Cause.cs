/*
 * Defines integer cause codes 0 to 7 in a class that cannot be instantiated, together with an
 * array listing them and a lookup from code to constant name.
 */
using System;

namespace CalsaVel.Domain
{
    public sealed class Cause
    {
		public const int None = 0; 
		public const int ProblemManagement = 1; 
		public const int CustomerServiceLevelManagement = 2; 
		public const int StrategyServiceDelivery = 3; 
		public const int Legislation = 4; 
		public const int ServiceProvider = 5; 
		public const int Projects = 6;
        public const int AllITEmployees = 7;
		
		private Cause() { }

		/// <summary>
		/// Returns a new array on each call holding all eight codes in ascending order, None
		/// included.
		/// </summary>
		public static int[] Causes 
		{
			get { return new int[] {Cause.None, 
								     Cause.ProblemManagement, 
									 Cause.CustomerServiceLevelManagement, 
									 Cause.StrategyServiceDelivery, 
									 Cause.Legislation, 
									 Cause.ServiceProvider,
                                     Cause.Projects,
                                     Cause.AllITEmployees}; 
			}
		}

		/// <summary>
		/// Returns the constant's name for a code, e.g. 4 gives "Legislation"; anything outside 0
		/// to 7 gives String.Empty.
		/// </summary>
		public static String getName(int _cause)
		{
			switch(_cause)
			{
           		case None:
					return "None";
			    case ProblemManagement:
					return "ProblemManagement";
				case CustomerServiceLevelManagement:
					return "CustomerServiceLevelManagement";
				case StrategyServiceDelivery:
					return "StrategyServiceDelivery";
				case Legislation:
					return "Legislation";
				case ServiceProvider:
					return "ServiceProvider";
                case Projects:
                    return "Projects";
                case AllITEmployees:
                    return "AllITEmployees";
			}
			return String.Empty;
		}
    }
}

/*
 * Defines five integer transaction status codes, 1 to 5, and turns each one into its name.
 */
using System.Xml.Serialization;

namespace CalsaVel.Domain
{
	public class TransactionStatus
	{
		public const int Pending = 1;
		public const int Sent    = 2;
		public const int Received= 3;
		public const int Failure = 4;
		public const int Canceled= 5;
	
		/// <summary>
		/// Any other value, such as 0 or 6, yields "Unknown".
		/// </summary>
		public static string GetName(int _status) 
		{
			switch (_status)
			{
				case Pending:
					return "Pending";
				case Sent:
					return "Sent";
				case Received:
					return "Received";
				case Failure:
					return "Failure";
				case Canceled:
					return "Canceled";
				default:
					return "Unknown";					
			}
		}
	}
}

namespace CalsaVel.Domain
{
	/// <summary>
	/// This class normalizes the various ReplyTypes a case can host, i.e.
	/// how the Customer is intended to be reached.
	/// </summary>
	public sealed class CaseReplyType
	{
		/// <summary>
		/// Undefined is -1 so that 0 stays free for Email; the values are stored as plain ints in
		/// the case columns.
		/// </summary>
		public const int Undefined = -1;
		public const int Email     = 0;
		public const int Phone     = 1;
		public const int Fax       = 2;
		public const int Online    = 3;

		private CaseReplyType()	{}

		/// <summary>
		/// A new array is built on every read, so a caller changing it does not affect later reads.
		/// </summary>
		public static int[] CaseReplyTypes
		{
			get
			{
				int[] caseReplyTypes =
					{Undefined, Email, Phone, Fax, Online};

				return caseReplyTypes;
			}
		}

		/// <summary>
		/// An unknown code gives string.Empty rather than an exception.
		/// </summary>
		public static string getName(int _replyType)
		{
			switch(_replyType)
			{
				case Undefined:
					return "Undefined";
				case Email:
					return "Email";
				case Phone:
					return "Phone";
				case Fax:
					return "Fax";
				case Online:
					return "Online";
				default:
					return string.Empty;
			}
		}
	}
}

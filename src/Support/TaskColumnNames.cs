namespace CalsaVel.Support
{
	/// <summary>
	/// Constant list of all column names of the DataTable which are used for displaying the Tasks.
	/// </summary>
	public class TaskColumnNames
	{
		/// <summary>
		/// Each value must match a column name in the task DataTable exactly, or lookups by these
		/// names fail.
		/// </summary>
		public const string External = "external";

		public const string Id = "tbTask_ID";
		
		public const string Discriminator = "discriminator";
		
		public const string Title = "title";
		
		public const string Description = "description";

		public const string Status = "status";

		public const string DateStart = "dateStart";

		public const string DateEnd = "dateEnd";

		public const string UserId = "tbUser_ID";

		public const string UserFirstName = "firstName";

		public const string UserLastName = "lastName";

		public const string UserLoginName = "loginName";

		public const string ServiceCallId = "tbServiceCall_ID";
		
		public const string SupportCaseId = "tbSupportCase_ID";

	}
}

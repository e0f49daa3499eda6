/*
 * Maps a stored GUI type record with a name and a schema type, lists dotted GUI key strings, and
 * checks whether a string is one of the two schema types, Edit or Display.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass ("tbDynamicGUIType", "tbDynamicGUIType_ID")]
	public class DynamicGUIType : Persistent
	{
		[PersistentProperty ("name")]
		public string Name { get; set; }

		[PersistentProperty ("schemaType")]
		public string SchemaType { get; set; }
	}

	/// <summary>
	/// Keys use a dotted form such as Area.Part or Area.Part.Action, for example
	/// "Case.ProblemDescription.Edit".
	/// </summary>
	public class DynamicGUITypes
	{
		public const string CASE_INFO_PANEL = "Case.InfoPanel";
		public const string CASE_ASP = "Case.ASP";
		public const string CASE_COMPANY = "Case.Company";

		public const string SERVICECALL_ASP = "ServiceCall.ASP";
		public const string SERVICECALL_COMPANY = "ServiceCall.Company";

		public const string CUSTOMER_COCKPIT_ASP = "CustomerCockpit.ASP";
		public const string CUSTOMER_COCKPIT_COMPANY = "CustomerCockpit.Company";
		
		public const string CASE_PROBLEM_DESCRIPTION_EDIT = "Case.ProblemDescription.Edit";

		public const string COMPANY_EDIT = "Company.Edit";
		public const string CUSTOMER_EDIT = "Customer.Edit";
		public const string USER_EDIT = "User.Edit";
	}

	/// <summary>
	/// Abstract with only static members, so it is used as a holder and never instantiated.
	/// </summary>
	public abstract class DynamicGuiSchemaTypes
	{
		public const string EDIT = "Edit";
		public const string DISPLAY = "Display";
		
		/// <summary>
		/// The comparison is exact and case-sensitive: null or "edit" returns false, and only
		/// "Edit" or "Display" return true.
		/// </summary>
		public static bool IsSchemaType (string _string)
		{
			bool _result = false;
			if (_string != null)
			{
				if (_string.Equals(DISPLAY))
					_result = true;
				else if (_string.Equals(EDIT))
					_result = true;
			}
			return _result;
		}
	}
}

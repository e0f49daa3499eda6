/*
 * Lists the two single-letter service call item codes and maps each to a display name, with an
 * empty name for any unknown code.
 */
using System.Xml.Serialization;

namespace CalsaVel.Domain
{
	public static class ServiceCallItemType
	{
		public const string Material = "m";
		public const string Service = "s";

		public static string[] ServiceCallItemTypes
		{
			get { return new string[] { Material, Service }; }
		}

		public static string GetName(string _type) 
		{
			switch (_type)
			{
				case Material:
					return "Material";
				case Service:
					return "Service";
				default:
					return string.Empty;					
			}
		}
		
		/// <summary>
		/// Null or any other unlisted string falls to the default branch and yields false.
		/// </summary>
		public static bool IsValid(string _type)
		{
			return GetName(_type).Length > 0;
		}
	}
}

/*
 * Describes a kind of XML configuration stored in tbXMLConfigurationType and publishes the known
 * type and area names as constants. ConfigTypes and ConfigAreas build a new array on each read, so
 * a caller that changes a returned array does not affect later reads.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain class XmlConfigurationType
	/// </summary>
	[Serializable()]
	[PersistentClass("tbXMLConfigurationType", "tbXMLConfigurationType_ID")]
	public class XmlConfigurationType : Persistent
	{
		#region constructor

		public XmlConfigurationType()
		{
		}

		#endregion

		#region defines

		public static string[] ConfigTypes
		{
			get
			{
				return new string[] {
					SAP_SERVICE_REQUEST,
					SAP_VALUELIST_CONFIGURATION
				};
			}
		}

		public static string[] ConfigAreas
		{
			get
			{
				return new string[] {
					AREA_SAP_INTERFACE,
				};
			}
		}

		/// <summary>
		/// These prefixes concatenate with a name; for example, LOCALIZATION_PREFIX +
		/// SAP_SERVICE_REQUEST gives "XmlConfigurationType.SAP_SERVICE_REQUEST".
		/// </summary>
		public const string LOCALIZATION_PREFIX = "XmlConfigurationType.";

		public const string AREA_LOCALIZATION_PREFIX = "XmlConfigurationType.Area.";

		public const string AREA_SAP_INTERFACE = "SAP_INTERFACE";

		public const string SAP_SERVICE_REQUEST = "SAP_SERVICE_REQUEST";

		public const string SAP_VALUELIST_CONFIGURATION = "SAP_VALUELIST_CONFIGURATION";

		#endregion defines

		#region properties

		[PersistentProperty("name")]
		public string Name { get; set; }

		[PersistentProperty("configArea")]
		public string ConfigArea { get; set; }

		/// <summary>
		/// A plain flag; nothing here checks it against XmlConfiguration.Mandator.
		/// </summary>
		[PersistentProperty("allowsMandatorDependency")]
		public bool AllowsMandatorDependency { get; set; }

		#endregion
	}
}

/*
 * Maps one row of tbTechnicianQualification, keyed by tbTechnicianQualification_ID. It carries
 * only a business identifier string, which starts empty rather than null; the constructor adds
 * nothing beyond that initializer.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain class TechnicianQualification
	/// </summary>
	[Serializable()]
	[PersistentClass("tbTechnicianQualification", "tbTechnicianQualification_ID")]
	public class TechnicianQualification : Persistent
	{
		#region constructor

		public TechnicianQualification()
		{
		}

		#endregion constructor

		#region attributes

		private string _boTechnicianQualificationId = string.Empty;
		[PersistentProperty("boTechnicianQualificationId")]
		public string BoTechnicianQualificationId
		{
			get { return _boTechnicianQualificationId; }
			set { _boTechnicianQualificationId = value; }
		}

		#endregion attributes
	}
}

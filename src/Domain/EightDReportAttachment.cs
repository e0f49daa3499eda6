using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of EightDReportAttachment.
	/// </summary>
	[Serializable]
    [PersistentClass("tb8DReportAttachment", "tb8DReportAttachment_ID")]
	public class EightDReportAttachment : AttachmentBase
	{
		#region Fields

		/// <summary>
		/// The related 8D report.
		/// </summary>
        private EightDReport eightDReport;
		#endregion

		#region Persistent Properties

		/// <summary>
		/// The related 8d report.
		/// </summary>
        [PersistentProperty("tb8DReport_ID", Type = PersistentProperty.FK)]
        public virtual EightDReport EightDReport
        {
            // Plain field access with no lazy loading or validation, so the reference may be null
            // until it is assigned.
            get
            {
                return this.eightDReport;
            }
            set
            {
                this.eightDReport = value;
            }
        }
		#endregion
	}
}

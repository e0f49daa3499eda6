using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// A Service Notification which will be sent to SAP.
	/// </summary>
	[Serializable]
    [PersistentClass("tbSapServiceNotification", "tbSapServiceNotification_ID")]
	public class SapServiceNotification : Persistent
    {
		#region Persistent Properties

        /// <summary>
        /// The id of doSapServiceNotification.
        /// </summary>
        [PersistentProperty("boSapServiceNotificationId")]
        public String BoSapServiceNotificationId { get; set; }

        /// <summary>
        /// The XML which was sent to SAP..
        /// </summary>
        [PersistentProperty("sentXmlData")]
        public String SentXmlData { get; set; }

        /// <summary>
        /// The date when the service notification was sent.
        /// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime DateCreated { get; set; }


        /// <summary>
        /// The related Case.
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        public virtual Case Case { get; set; }
	    #endregion
    }
}

/*
 * Holds a report as PDF bytes plus its size, content type, creation date, a released flag and
 * foreign-key links to a Mandator and a Locale. Every property maps to a column of
 * tbAvailabilityReport through PersistentProperty; the class has no logic of its own.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Core;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbAvailabilityReport", "tbAvailabilityReport_ID")]
    public class AvailabilityReport : Persistent
    {
        private string _boAvailabilityReportId = string.Empty;
        /// <summary>
        /// Stored separately from _pdf; nothing here keeps it equal to _pdf.Length, so a caller
        /// replacing the bytes must set this too.
        /// </summary>
        private int _sizePDF = 0;
        private byte[] _pdf = new byte[0];
        /// <summary>
        /// Defaults to DateTime.MinValue, and _pdf to an empty array, so an unsaved report has no
        /// null date or content.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;
        private string _contentType = string.Empty;
        private bool _isReleased = false;
        private Mandator _mandator;
        private Locale _locale;

        public AvailabilityReport() { }

        [PersistentProperty("boAvailabilityReportId")]
        public string boAvailabilityReportId
        {
            get { return _boAvailabilityReportId; }
            set { _boAvailabilityReportId = value; }
        }
        [PersistentProperty("sizePDF")]
        public int sizePDF
        {
            get { return _sizePDF; }
            set { _sizePDF = value; }
        }
        [PersistentProperty("pdf")]
        public byte[] pdf
        {
            get { return _pdf; }
            set { _pdf = value; }
        }
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }
        [PersistentProperty("contentType")]
        public string contentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }
        [PersistentProperty("isReleased")]
        public bool isReleased
        {
            get { return _isReleased; }
            set { _isReleased = value; }
        }
        /// <summary>
        /// Both links are virtual and start null until assigned.
        /// </summary>
        [PersistentProperty("tbLocale_ID", Type = PersistentProperty.FK)]
        public virtual Locale locale
        {
            get { return _locale; }
            set { _locale = value; }
        }
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        public virtual Mandator mandator
        {
            get { return _mandator; }
            set { _mandator = value; }
        }
    }
}

using System;
using CalsaVel.Domain;

namespace CalsaVel.Support
{
	/// <summary>
	/// Serializable and bindable container class that is used by the GUI to add search parameters as request parameters to the url.
	/// Main purpose is binding Technician-Search-Request-Parameters in the Controller-Class (http-requests).
	/// </summary>
	[Serializable]
	public class TechnicianSearchParams
    {
        private string          name                    = string.Empty;
        private string          zipCode                 = string.Empty;
        /// <summary>
        /// -1 means no qualification filter.
        /// </summary>
        private long            qualificationID         = -1;
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        private DateTime        dateStart;
        private long?           technicianId            = null;
        private string          technicianZipCode       = string.Empty;
        /// <summary>
        /// Zero when never set; the copy constructor carries it over unchanged.
        /// </summary>
        private int             maxResultCount;

        public TechnicianSearchParams()
        {
        }

        /// <summary>
        /// The technician zip code is not copied, so a copy always starts with an empty
        /// TechnicianZipCode.
        /// </summary>
        public TechnicianSearchParams( TechnicianSearchParams _searchParams )
        {
            this.Name									= _searchParams.Name;
			this.ZipCode								= _searchParams.ZipCode;
			this.QualificationID						= _searchParams.QualificationID;
			this.DateStart								= _searchParams.DateStart;
			this.TechnicianId							= _searchParams.TechnicianId;
			this.MaxResultCount							= _searchParams.MaxResultCount;
		}

		/// <summary>
		/// Only Technicians with this Name are searched (if not null or empty)
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Only Technicians of an approximate location of this ZipCode are searched (if not null or empty)
		/// ZipCode must be identical in the first 3 digits.
		/// </summary>
		public string ZipCode
		{
			get { return zipCode; }
			set { zipCode = value; }
		}

		/// <summary>
		/// Only Technicians with this ServiceCallQualificationID are searched (if not -1)
		/// </summary>
		public long QualificationID
		{
			get { return qualificationID; }
			set { qualificationID = value; }
		}

		/// <summary>
		/// Only Technicians are searched, which valid items have a date start greater than this DateStart
		/// </summary>
		public DateTime DateStart
		{
			get { return dateStart; }
			set { dateStart = value; }
		}

		/// <summary>
		/// Not to Return this technician in a search
		/// </summary>
		public long? TechnicianId
		{
			get { return technicianId; }
			set { technicianId = value; }
		}

		/// <summary>
		/// Defaults to empty and is left out of the copy constructor.
		/// </summary>
		public string TechnicianZipCode
		{
			get { return technicianZipCode; }
			set { technicianZipCode = value; }
		}

		/// <summary>
		/// max number of searchresult elements returned by the search query
		/// </summary>
		public int MaxResultCount
		{
			get { return maxResultCount; }
			set { maxResultCount = value; }
		}
	} // EOC
} // EOnamespace

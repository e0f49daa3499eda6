using System;
using CalsaVel.Domain;

namespace CalsaVel.Support
{
	/// <summary>
	/// Serializable and bindable container class that is used by the GUI to add search parameters as request parameters to the url.
	/// Main purpose is to bind Tasks-Search-Request-Parameters in the Controller-Class (http-requests).
	/// </summary>
	[Serializable]
	public class TaskSearchParam
    {
        private string          boCaseId            = string.Empty;
        private string          boTaskId            = string.Empty;
        /// <summary>
        /// Null means no status filter, unlike the case search which uses -1.
        /// </summary>
        private int?            status              = null; // Potential values: NEW, EDITING, CLOSED, INACTIV
        private string          zipCode             = string.Empty;
        private string          technician          = string.Empty;
        private long?           technicianId        = null;
        private DateTime?       dateStart           = null;
        private DateTime?       dateEnd             = null;
		private long?           assignedUserId      = null;
		private long?           createdByUserId     = null;
		/// <summary>
		/// Has no default, so an unset instance carries mandator id zero.
		/// </summary>
		private long            mandatorId;
		private bool            searchStandByTasks  = false;
		/// <summary>
		/// Defaults to Overlapping, so tasks whose span overlaps the date range match unless a
		/// caller changes it.
		/// </summary>
		private DateSpanSearchType dateSpanSearchType = DateSpanSearchType.Overlapping;
		

		
		
		public TaskSearchParam()
		{
		}
        
        /// <summary>
        /// Copies every field one by one; a new field must be added here too or copies will lose
        /// it. Throws if the source is null.
        /// </summary>
        public TaskSearchParam( TaskSearchParam _taskSearchParam )
		{
			this.BoCaseId				= _taskSearchParam.BoCaseId;
			this.BoTaskId				= _taskSearchParam.BoTaskId;
			this.Status					= _taskSearchParam.Status;
			this.ZipCode				= _taskSearchParam.ZipCode;
			this.Technician				= _taskSearchParam.Technician;
			this.TechnicianId			= _taskSearchParam.TechnicianId;
			this.DateStart				= _taskSearchParam.DateStart;
			this.DateEnd				= _taskSearchParam.DateEnd;
			this.AssignedUserId			= _taskSearchParam.AssignedUserId;
			this.MandatorId				= _taskSearchParam.MandatorId;
			this.CreatedByUserId		= _taskSearchParam.CreatedByUserId;
			this.SearchStandByTasks     = _taskSearchParam.SearchStandByTasks;
			this.DateSpanSearchType     = _taskSearchParam.DateSpanSearchType;
		}


		/// <summary>
		/// Only tasks with this BoCaseId are searched (if not null or empty)
		/// </summary>
		public string BoCaseId
		{
			get { return boCaseId; }
			set { boCaseId = value; }
		}

		/// <summary>
		/// Only tasks with this BoTaskId are searched (if not null or empty)
		/// </summary>
		public string BoTaskId
		{
			get { return boTaskId; }
			set { boTaskId = value; }
		}

		/// <summary>
		/// Only Tasks with this status are searched (if not null)
		/// </summary>
		public int? Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Only tasks with this TechnicianZipCode are searched (if not null or empty)
		/// </summary>
		public string ZipCode
		{
			get { return zipCode; }
			set { zipCode = value; }
		}

		/// <summary>
		/// Only Tasks with this Technician name are searched (if not null or empty)
		/// </summary>
		public string Technician
		{
			get { return technician; }
			set { technician = value; }
		}

		/// <summary>
		/// Only tasks with this technician Id are searched (if not null)
		/// </summary>
		public long? TechnicianId
		{
			get { return technicianId; }
			set { technicianId = value; }
		}

		/// <summary>
		/// Only tasks which were planned to start after this minimum start date are searched.
		/// If this parameter is null, it means that there is no limit in the past.
		/// </summary>
		public DateTime? DateStart
		{
			get { return dateStart; }
			set { dateStart = value; }
		}

		/// <summary>
		/// Only tasks which planned to end not later than this maximum end date are searched.
		/// If this parameter is null, it means that there is no limit in the future.
		/// </summary>
		public DateTime? DateEnd
		{
			get { return dateEnd; }
			set { dateEnd = value; }
		}


		/// <summary>
		/// Only tasks with this AssignedUserId are searched (if not null)
		/// </summary>
		public long? AssignedUserId
		{
			get { return assignedUserId; }
			set { assignedUserId = value; }
		}

		/// <summary>
		/// Only tasks with this CreatedByUserId are searched (if not null)
		/// </summary>
		public long? CreatedByUserId
		{
			get { return createdByUserId; }
			set { createdByUserId = value; }
		}

		/// <summary>
		/// Only tasks of the specified mandator are searched
		/// </summary>
		public long MandatorId
		{
			get { return mandatorId; }
			set { mandatorId = value; }
		}

		/// <summary>
		/// Only tasks with a status containing "PLANNED" are searched.
		/// Is used for the loading of Standby Tasks
		/// </summary>
		public bool SearchStandByTasks
		{
			get { return searchStandByTasks; }
			set { searchStandByTasks = value; }
		}

		/// <summary>
		/// Decides how DateStart and DateEnd are compared against a task's planned span.
		/// </summary>
		public DateSpanSearchType DateSpanSearchType
		{
			get { return dateSpanSearchType; }
			set { dateSpanSearchType = value; }
		}

	} // EOC
} // EOnamespace

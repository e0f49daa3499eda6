/*
 * Declares technician lookups, returned as a single object or as DataTables, plus maintenance of a
 * technician's zip codes by technician ID.
 */
using System.Collections.Generic;
using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	public interface ITechnicianManager
	{
		Technician GetById(long _id);
		DataTable GetAllTechnicians();
        DataTable GetTechnicians(TechnicianSearchParams _searchParams);
		DataTable GetTechnicianZipCodes(long _technicianId);
		void DeleteTechnicianZipCodes(long _technicianId);
		/// <summary>
		/// Zip codes are passed as strings; deleting them is a separate call.
		/// </summary>
		void AddTechnicianZipCodes(long _technicianId, IList<string> _zipCodes);
	}
}

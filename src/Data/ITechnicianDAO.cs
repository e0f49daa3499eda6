using System.Collections.Generic;
using System.Data;

using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for ITechnicianDAO.
	/// </summary>
	public interface ITechnicianDAO
	{
		/// <summary>
		/// Loads an Technician with the given ID
		/// </summary>
		/// <param name="_id">Technician DBID</param>
		/// <returns>Technician</returns>
		Technician LoadById(long _id);

		/// <summary>
		/// Returns a datatable containing all available office technicians
		/// </summary>
		/// <returns>DataTable</returns>
		DataTable GetAllTechnicians();

		/// <summary>
		/// Returns datatable containing technicians according to search params
		/// </summary>
		/// <returns>DataTable</returns>
		DataTable GetTechnicians(TechnicianSearchParams _searchParams);

		/// <summary>
		/// Returns datatable containing assigned zipcodes of technician
		/// </summary>
		/// <returns>DataTable</returns>
		DataTable GetTechnicianZipCodes(long _technicianId);

		/// <summary>
		/// Deletes assigned zipcodes of technician
		/// </summary>
        void DeleteTechnicianZipCodes(long _technicianId);

        /// <summary>
        /// Adds the given zip codes to a technician. It is paired with DeleteTechnicianZipCodes, so
        /// replacing a technician's set of zip codes means deleting the old ones and then adding
        /// the new list.
        /// </summary>
        void AddTechnicianZipCodes(long _technicianId, IList<string> _zipCodes);
	}
}

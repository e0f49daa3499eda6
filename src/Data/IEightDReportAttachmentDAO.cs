using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides the needed methods to handle EightDReport attachments in the database.
	/// </summary>
	public interface IEightDReportAttachmentDAO
	{
		/// <summary>
		/// Loads a EightDReport attachment by its given Id
		/// </summary>
		/// <param name="_id">EightDReport attachment Id</param>
		/// <returns>corresponding EightDReport attachment instance</returns>
		EightDReportAttachment LoadById(long _id);
		/// <summary>
		/// Saves or updates the given EightDReport attachment in the DB
		/// </summary>
		/// <param name="_eightDReportAttachment">EightDReport attachment instance reference</param>
		void Save(EightDReportAttachment _eightDReportAttachment);
		/// <summary>
		/// Deletes the given EightDReport attachment from the DB.
		/// </summary>
		/// <param name="_eightDReportAttachment">EightDReport attachment instance reference</param>
		void Delete(EightDReportAttachment _eightDReportAttachment);
		/// <summary>
		/// Loads a collection of EightDReport attachments.
		/// </summary>
		/// <param name="_eightDReport"></param>
		/// <returns></returns>
		IList LoadEightDReportAttachmentsByEightDReport(EightDReport _eightDReport);

        /// <summary>
        /// Gets the EightDReport Attachments
        /// </summary>
        /// <param name="_report"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortDirection"></param>
        /// <returns></returns>
        DataTable LoadEightDReportAttachmentsByEightDReportInDataTable(EightDReport _report, string _sortColumn, string _sortDirection);

		/// <summary>
		/// Loads a EightDReportAttachment by the given EightDReport and BackOffice Id's
		/// </summary>
		/// <param name="_eightDReport"></param>
		/// <param name="_boAttachmentId"></param>
		/// <returns></returns>
		EightDReportAttachment LoadByEightDReportAndBOId(EightDReport _eightDReport, string _boAttachmentId);
	}
}

/*
 * Declares technician qualification lookups, their assignment to users, and translation editing
 * between a source and a destination locale. It extends IDescriptionManager.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface ITechnicianQualificationManager : IDescriptionManager
    {
        TechnicianQualification GetById(long id);
        DataTable GetTechnicianQualificationsForTranslation(long sourceLocaleId, long destinationLocaleId);
		IList GetAllTechnicianQualifications();
		DataTable GetAllTechniciansIdsAndTechnicianQualificationIds();
		DataTable GetTechnicianQualificationIdsByTechnicianId(long id);
		/// <summary>
		/// Assignments are passed as a list of qualification IDs, while the two lookups below
		/// return untyped lists for the same user.
		/// </summary>
		void UpdateAssignedUserQualifications(User user, IList qualificationIds);
		IList GetAssignedUserQualifications(User user);
		IList GetAvailableUserQualifications(User user);
		/// <summary>
		/// Takes a source and destination locale pair, like
		/// GetTechnicianQualificationsForTranslation, but as Locale objects instead of IDs, along
		/// with the edited rows as a DataTable.
		/// </summary>
		void SaveChanges(Locale sourceLocale, Locale destinationLocale, DataTable updatedQualifications);
    }
}

/*
 * Stores technician qualifications, their texts in each locale and their links to technicians, and
 * reads them back as objects or DataTables. Texts live in tbDescription and reach a qualification
 * only through tbTechnicianQualification_tbDescription; technicians reach it through
 * tbUser_tbTechnicianQualification. Each save and delete method touches a single table. So link
 * rows, texts and the qualification itself are written and removed by separate calls.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The texts of a qualification are tbDescription rows linked through
    /// tbTechnicianQualification_tbDescription, its technicians tbUser rows linked through
    /// tbUser_tbTechnicianQualification.
    /// </summary>
    public class TechnicianQualificationDAO : AbstractDAO, ITechnicianQualificationDAO
    {
        private const string DescriptionsOfQualification = "SELECT d.* FROM tbDescription d JOIN tbTechnicianQualification_tbDescription qd ON qd.tbDescription_ID = d.tbDescription_ID WHERE qd.tbTechnicianQualification_ID = @p0";

        public TechnicianQualification LoadById(long _id)
        {
            return LoadById<TechnicianQualification>(_id);
        }

        public DataTable LoadAllTechnicianQualificationDescriptions()
        {
            // Inner joins drop qualifications without texts and texts whose locale row is missing.
            // Rows come grouped by qualification, then by locale.
            return Query("SELECT qd.tbTechnicianQualification_ID, l.boLocaleId, d.description FROM tbTechnicianQualification_tbDescription qd"
                         + " JOIN tbDescription d ON d.tbDescription_ID = qd.tbDescription_ID JOIN tbLocale l ON l.tbLocale_ID = d.tbLocale_ID ORDER BY qd.tbTechnicianQualification_ID, l.boLocaleId");
        }

        public DataTable LoadAllTechniciansIdsAndTechnicianQualificationIds()
        {
            return Query("SELECT tbUser_ID, tbTechnicianQualification_ID FROM tbUser_tbTechnicianQualification ORDER BY tbUser_ID, tbTechnicianQualification_ID");
        }

        /// <summary>
        /// This reads the link table only. The tbTechnicianQualification_ID column on tbUser, which
        /// TechnicianDAO.Filter also checks, is not included.
        /// </summary>
        public DataTable LoadTechnicianQualificationIdsByTechnicianId(long _technicianId)
        {
            return Query("SELECT tbTechnicianQualification_ID FROM tbUser_tbTechnicianQualification WHERE tbUser_ID = @p0 ORDER BY tbTechnicianQualification_ID", _technicianId);
        }

        /// <summary>
        /// Every qualification with its text in the source and in the destination locale
        /// (sourceDescription, destinationDescription; NULL where there is none).
        /// </summary>
        public DataTable LoadTechnicianQualificationsForTranslation(long _sourceLocaleId, long _destinationLocaleId)
        {
            // Each text is a scalar subquery, so a qualification without a text in a locale still
            // appears, with NULL there. LIMIT 1 keeps the subquery to one value when a locale has
            // several texts, and nothing orders which one is taken.
            return Query("SELECT q.tbTechnicianQualification_ID, q.boTechnicianQualificationId,"
                         + " (SELECT d.description FROM tbDescription d JOIN tbTechnicianQualification_tbDescription qd ON qd.tbDescription_ID = d.tbDescription_ID"
                         + " WHERE qd.tbTechnicianQualification_ID = q.tbTechnicianQualification_ID AND d.tbLocale_ID = @p0 LIMIT 1) AS sourceDescription,"
                         + " (SELECT d.description FROM tbDescription d JOIN tbTechnicianQualification_tbDescription qd ON qd.tbDescription_ID = d.tbDescription_ID"
                         + " WHERE qd.tbTechnicianQualification_ID = q.tbTechnicianQualification_ID AND d.tbLocale_ID = @p1 LIMIT 1) AS destinationDescription"
                         + " FROM tbTechnicianQualification q ORDER BY q.tbTechnicianQualification_ID", _sourceLocaleId, _destinationLocaleId);
        }

        public IList LoadAllTechnicianQualifications()
        {
            return LoadCollection<TechnicianQualification>("SELECT * FROM tbTechnicianQualification ORDER BY tbTechnicianQualification_ID");
        }

        public IList LoadTechnicianQualificationDescriptions(TechnicianQualification _qualification)
        {
            return LoadCollection<Description>(DescriptionsOfQualification + " ORDER BY d.tbDescription_ID", _qualification);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the qualification has no text in the locale.
        /// </summary>
        public Description LoadTechnicianQualificationDescription(TechnicianQualification _qualification, Locale _locale)
        {
            return LoadSingle<Description>(DescriptionsOfQualification + " AND d.tbLocale_ID = @p1", _qualification, _locale);
        }

        /// <summary>
        /// A qualification is assigned when a link row for the technician exists;
        /// GetAvailableQualifications returns the others. Neither list looks at the
        /// tbTechnicianQualification_ID column on tbUser.
        /// </summary>
        public IList GetAssignedQualifications(long _technicianId)
        {
            return LoadCollection<TechnicianQualification>("SELECT q.* FROM tbTechnicianQualification q JOIN tbUser_tbTechnicianQualification uq ON uq.tbTechnicianQualification_ID = q.tbTechnicianQualification_ID"
                                                           + " WHERE uq.tbUser_ID = @p0 ORDER BY q.tbTechnicianQualification_ID", _technicianId);
        }

        public IList GetAvailableQualifications(long _technicianId)
        {
            return LoadCollection<TechnicianQualification>("SELECT q.* FROM tbTechnicianQualification q WHERE NOT EXISTS (SELECT 1 FROM tbUser_tbTechnicianQualification uq"
                                                           + " WHERE uq.tbTechnicianQualification_ID = q.tbTechnicianQualification_ID AND uq.tbUser_ID = @p0) ORDER BY q.tbTechnicianQualification_ID", _technicianId);
        }

        public void SaveTechnicianQualification(TechnicianQualification _qualification)
        {
            SaveObject(_qualification);
        }

        /// <summary>
        /// The list holds qualification ids (or qualifications).
        /// </summary>
        public void SaveTechnicianQualifications(long _technicianId, IList _qualificationIds)
        {
            // This only inserts, one statement per id, and keeps links already present. Replacing
            // a technician's set therefore takes DeleteTechnicianQualifications first.
            foreach (long qualificationId in CaseQueryFilter.Ids(_qualificationIds))
            {
                Execute("INSERT INTO tbUser_tbTechnicianQualification (tbUser_ID, tbTechnicianQualification_ID) VALUES (@p0, @p1)", _technicianId, qualificationId);
            }
        }

        public void SaveTechnicianQualificationDescription(Description _description)
        {
            SaveObject(_description);
        }

        public void SaveTechnicianQualificationDescriptionMapping(TechnicianQualification _qualification, Description _description)
        {
            // Links an existing text to a qualification; the text itself is stored by
            // SaveTechnicianQualificationDescription.
            Execute("INSERT INTO tbTechnicianQualification_tbDescription (tbTechnicianQualification_ID, tbDescription_ID) VALUES (@p0, @p1)", _qualification, _description);
        }

        public void DeleteTechnicianQualification(TechnicianQualification _qualification)
        {
            DeleteObject(_qualification);
        }

        public void DeleteTechnicianQualifications(long _technicianId)
        {
            Execute("DELETE FROM tbUser_tbTechnicianQualification WHERE tbUser_ID = @p0", _technicianId);
        }

        public void DeleteTechnicianQualificationDescriptions(IList _descriptions)
        {
            // Removes only the text rows, all in one statement through ANY. Their link rows are
            // removed by DeleteTechnicianQualificationDescriptionMapping.
            Execute("DELETE FROM tbDescription WHERE tbDescription_ID = ANY(@p0)", CaseQueryFilter.Ids(_descriptions));
        }

        public void DeleteTechnicianQualificationDescriptionMapping(TechnicianQualification _qualification)
        {
            // Removes every text link of the qualification and leaves the tbDescription rows in
            // place.
            Execute("DELETE FROM tbTechnicianQualification_tbDescription WHERE tbTechnicianQualification_ID = @p0", _qualification);
        }

        public void DeleteTechnicianQualificationUserMapping(TechnicianQualification _qualification)
        {
            // Removes every technician's link to the qualification and leaves the qualification
            // row itself.
            Execute("DELETE FROM tbUser_tbTechnicianQualification WHERE tbTechnicianQualification_ID = @p0", _qualification);
        }
    }
}

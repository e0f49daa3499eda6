using System;
using System.Collections;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface for database access to CRUD TechnicianQualification domain objects
	/// </summary>
	public interface ITechnicianQualificationDAO
	{
        /// <summary>
        /// Loads TechnicianQualification based on given identification number
        /// </summary>
        /// <param name="_id">Object identification number</param>
        /// <returns>TechnicianQualification</returns>
		TechnicianQualification LoadById(long _id);

        /// <summary>
        /// Loads a DataTable of all TechnicianQualifications available
        /// Row: ID, [tbDescription_ID], [Description]
        /// </summary>
        DataTable LoadAllTechnicianQualificationDescriptions();

        /// <summary>
        /// Loads a DataTable of all technician ids and their assigned technicianQualification ids
        /// Row: ID, [TechnQualificationID]
        /// </summary>
        DataTable LoadAllTechniciansIdsAndTechnicianQualificationIds();

        /// <summary>
        /// Loads technicianQualification mapped to technician
        /// Row: [TechnQualificationID]
        /// </summary>
        /// <param name="_technicianId">long</param>
        /// <returns>DataTable</returns>
        DataTable LoadTechnicianQualificationIdsByTechnicianId(long _technicianId);

        /// <summary>
        /// Loads the technician qualifications for translation between the given locales
        /// Row: tbTechnicianQualification.ID, tbDescription_ID, tbTechnicianQualification_Description.[Description], tbDescriptionLocale.ID
        /// </summary>
        /// <param name="_sourceLocaleId">long</param>
        /// <param name="_destinationLocaleId">long</param>
        DataTable LoadTechnicianQualificationsForTranslation(long _sourceLocaleId, long _destinationLocaleId);

        /// <summary>
        /// Loads all TechnicianQualification entities in the TechnicianQualification table
        /// </summary>
        IList LoadAllTechnicianQualifications();

        /// <summary>
        /// Loads all descriptions of a technicianQualification (this is a translatable piece of information)
        /// </summary>
        /// <param name="_qualification">TechnicianQualification</param>
        IList LoadTechnicianQualificationDescriptions(TechnicianQualification _qualification);

        /// <summary>
        /// Loads a technician qualification description based on the given description and locale
        /// </summary>
        /// <param name="_qualification">Technicianqualification</param>
        /// <param name="_locale">Language/Country settings container</param>
		Description LoadTechnicianQualificationDescription(TechnicianQualification _qualification, Locale _locale);

		/// <summary>
        /// Loads all assigned technician qualification for the given user
		/// </summary>
		IList GetAssignedQualifications(long _technicianId);

		/// <summary>
        /// Loads all technician qualifications that are not assigned to the given technician
		/// </summary>
		IList GetAvailableQualifications(long _technicianId);

        //===========Save=========================
        /// <summary>
        /// Save a technician qualification object
        /// </summary>
        /// <param name="_qualification">TechnicianQualification</param>
        void SaveTechnicianQualification(TechnicianQualification _qualification);

        /// <summary>
        /// Save a technician qualification n:m mapping for a technician record
        /// </summary>
        /// <param name="_technicianId">long</param>
        /// <param name="_qualificationIds">IList</param>
        void SaveTechnicianQualifications(long _technicianId, IList _qualificationIds);

        /// <summary>
        /// Save a technician qualification description
        /// </summary>
        /// <param name="_description">Description</param>
        void SaveTechnicianQualificationDescription(Description _description);

		/// <summary>
        /// Save the n:m mapping between a technician qualification and a description
		/// </summary>
        void SaveTechnicianQualificationDescriptionMapping(TechnicianQualification _qualification, Description _description);

        //=============Deletion====================
        /// <summary>
        /// Deletes a technician qualification
        /// </summary>
        void DeleteTechnicianQualification(TechnicianQualification _qualification);

        /// <summary>
        /// Deletes technician qualification mapped to the technician with the given id
        /// </summary>
        /// <param name="_technicianId">long</param>
        void DeleteTechnicianQualifications(long _technicianId);

        /// <summary>
        /// Deletes description of a certain technican qualification record
        /// </summary>
        void DeleteTechnicianQualificationDescriptions(IList _descriptions);

        /// <summary>
        /// Deletes the n:m mapping between a technician qualification and a description
        /// </summary>
		void DeleteTechnicianQualificationDescriptionMapping(TechnicianQualification _qualification);

        /// <summary> 
        /// Delete n:m mapping between user and technician qualification for a certain technician qualification
        /// </summary>
		void DeleteTechnicianQualificationUserMapping(TechnicianQualification _qualification);
	}
}

/*
 * Manages technician qualifications and their localized descriptions through an injected
 * qualification DAO, with a user DAO and global settings used for deletion and default-locale
 * lookups. Edits arrive as a DataTable whose row states drive SaveChanges, which routes added,
 * modified and deleted rows to private helpers that create the qualification, write a description
 * per locale plus its mapping, or strip every reference before deleting. GetAllDescriptions
 * flattens all descriptions into a lookup keyed by locale and qualification id, plus a DEFAULT
 * entry per qualification. A technician's assigned qualifications are replaced wholesale.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;
using Spring.Dao;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
	public class TechnicianQualificationManager : ITechnicianQualificationManager, IDescriptionManager
	{
		private IGlobalSettings globalSettings;
		private ITechnicianQualificationDAO technicianQualificationDAO;
		private IUserDAO userDAO;

		public IGlobalSettings GlobalSettings
		{
			set { globalSettings = value; }
		}
		
		public ITechnicianQualificationDAO TechnicianQualificationDAO
		{
			set { technicianQualificationDAO = value; }
		}

		public IUserDAO UserDAO
		{
			set { userDAO = value; }
		}

		#region ITechnicianQualificationManager Members
		#region IDescriptionManager Members

		/// <summary>
		/// Keys look like locale-id, e.g. L-7 for qualification 7 in locale L, and DEFAULT-7 holds
		/// the default locale's text when present, otherwise the qualification's
		/// BoTechnicianQualificationId. Hashtable.Add throws on a repeated key, so each locale and
		/// qualification pair must appear once in the description rows.
		/// </summary>
		public Hashtable GetAllDescriptions()
		{
			Hashtable allDescriptions = new Hashtable();
			DataTable descriptions = technicianQualificationDAO.LoadAllTechnicianQualificationDescriptions();
			for (int i = 0; i < descriptions.Rows.Count; i++)
			{
				String key = descriptions.Rows[i]["boLocaleId"] + "-" + descriptions.Rows[i]["tbTechnicianQualification_ID"];
				allDescriptions.Add(key, descriptions.Rows[i]["description"]);
			}

			IList qualificationIds = technicianQualificationDAO.LoadAllTechnicianQualifications();
			for (int j = 0; j < qualificationIds.Count; j++)
			{
				// List entries that are not a TechnicianQualification are skipped.
				TechnicianQualification qualification = qualificationIds[j] as TechnicianQualification;
				if (qualification != null)
				{
					String key = "DEFAULT-" + qualification.Id;
					if (allDescriptions.Contains(globalSettings.defaultLocale.boLocaleId + "-" + qualification.Id))
					{
						allDescriptions.Add(key, allDescriptions[globalSettings.defaultLocale.boLocaleId + "-" + qualification.Id]);
					}
					else
					{
						allDescriptions.Add(key, qualification.BoTechnicianQualificationId);
					}
				}
			}

			return allDescriptions;
		}

		#endregion

		/// <summary>
		/// Load all qualifications to get a translation table
		/// to get from _sourceLocale to _destinationLocale.
		/// </summary>
		public DataTable GetTechnicianQualificationsForTranslation(long _sourceLocaleId, long _destinationLocaleId)
		{
			return technicianQualificationDAO.LoadTechnicianQualificationsForTranslation(_sourceLocaleId, _destinationLocaleId);
		}

		public IList GetAllTechnicianQualifications()
		{
			return technicianQualificationDAO.LoadAllTechnicianQualifications();
		}
		
		public TechnicianQualification GetById(long _id)
		{
			return technicianQualificationDAO.LoadById(_id);
		}
		
		public DataTable GetAllTechniciansIdsAndTechnicianQualificationIds()
		{
			return technicianQualificationDAO.LoadAllTechniciansIdsAndTechnicianQualificationIds();
		}
		
		public DataTable GetTechnicianQualificationIdsByTechnicianId(long _id)
		{
			return technicianQualificationDAO.LoadTechnicianQualificationIdsByTechnicianId(_id);
		}

		[Transaction]
		public void UpdateAssignedUserQualifications(User _user, IList _qualificationIds)
		{
			// Only users with discriminator T are changed; for any other user the call does
			// nothing. Deleting first and then saving replaces the whole set, so an id missing
			// from the list is removed from the user.
			if(_user.discriminator == "T")
			{
				technicianQualificationDAO.DeleteTechnicianQualifications(_user.Id);
				technicianQualificationDAO.SaveTechnicianQualifications(_user.Id, _qualificationIds);
			}
		}
		
		public IList GetAssignedUserQualifications(User _user)
		{		
			return technicianQualificationDAO.GetAssignedQualifications(_user.Id);
		}

		public IList GetAvailableUserQualifications(User _user)
		{
			return technicianQualificationDAO.GetAvailableQualifications(_user.Id);
		}

		[Transaction]
		public void SaveChanges(Locale _sourceLocale, Locale _destinationLocale, DataTable _updatedQualifications)
		{	
			
			// Rows are handled by state in the order added, modified, deleted; unchanged rows are
			// ignored.
			DataRow[] addedQualifications = _updatedQualifications.Select(null,null,DataViewRowState.Added);
			foreach (DataRow addQualification in addedQualifications)
			{
				AddTechnicianQualificationAndDescription(addQualification, _sourceLocale, _destinationLocale);
			}
		
			
			DataRow[] changedQualifications = _updatedQualifications.Select(null,null,DataViewRowState.ModifiedCurrent);
			foreach (DataRow changeQualification in changedQualifications)
			{						
				UpdateTechnicianQualificationAndDescription(changeQualification,_destinationLocale);		
			}

		
			
			DataRow[] deletedQualifications = _updatedQualifications.Select(null,null,DataViewRowState.Deleted);
			foreach (DataRow deleteQualification in deletedQualifications)
			{
				DeleteTechnicianQualificationAndDescription(deleteQualification);
			}
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// A row without source text is skipped entirely. The qualification is saved once to obtain
		/// its Id, which then becomes its BoTechnicianQualificationId and the description's
		/// boDescriptionId before the second save writes the description and mapping.
		/// </summary>
		private void AddTechnicianQualificationAndDescription(DataRow _row, Locale _sourceLocale, Locale _destinationLocale)
		{

			TechnicianQualification qualification = new TechnicianQualification();
			Description description = new Description();
			
			description.locale = _sourceLocale;
			description.description = _row["sourceDescription"] as String;
			if (!string.IsNullOrEmpty(description.description))
			{
				technicianQualificationDAO.SaveTechnicianQualification(qualification);
				qualification.BoTechnicianQualificationId = qualification.Id.ToString();
				description.boDescriptionId = qualification.BoTechnicianQualificationId;
				SaveTechnicianQualificationAndDescription(qualification,description);
		
				// A destination description is written only when the locales differ and its text
				// is non-empty; with equal locales the source text is the only one stored.
				if (_sourceLocale.Id != _destinationLocale.Id)
				{

					description = new Description();
					description.locale = _destinationLocale;
					description.description = _row["destinationDescription"] as String;
					description.boDescriptionId = qualification.BoTechnicianQualificationId;
					if (!string.IsNullOrEmpty(description.description))
					{
						SaveTechnicianQualificationAndDescription(qualification, description);	
					}
				}
			}
		}

		
		private void UpdateTechnicianQualificationAndDescription(DataRow _row, Locale _destinationLocale)
		{
			
			long id = Convert.ToInt64(_row["tbTechnicianQualification_ID"]);
			TechnicianQualification qualification = this.GetById(id);

			Description description = new Description();
			
			// When the destination locale has no description yet, the DAO's
			// EmptyResultDataAccessException leaves the fresh Description in place, so the save
			// below inserts it and creates its mapping.
			try 
			{
				description = technicianQualificationDAO.LoadTechnicianQualificationDescription(qualification,_destinationLocale);
			}
			catch(EmptyResultDataAccessException)
			{
			}
			
			description.locale = _destinationLocale;
			description.description = _row["destinationDescription"] as String;
			// An empty destination text leaves the stored description unchanged rather than
			// clearing it.
			if (!string.IsNullOrEmpty(description.description))
			{
				SaveTechnicianQualificationAndDescription(qualification, description);	
			}
		}
		
		private void DeleteTechnicianQualificationAndDescription(DataRow _row)
		{
			// Deleted rows expose only their original values; reading the current version of a
			// deleted row throws.
			long id = Convert.ToInt64(_row["tbTechnicianQualification_ID",DataRowVersion.Original]);
			TechnicianQualification technicianQualification = this.GetById(id);
			DeleteTechnicianQualification(technicianQualification);
		}
		
	
		[Transaction]
		private void SaveTechnicianQualificationAndDescription(TechnicianQualification _qualification, Description _description)
		{
			// Read before saving, so the mapping is created only for a description that was not
			// yet stored on entry.
			bool isNewDescription = !_description.isPersistent();
			technicianQualificationDAO.SaveTechnicianQualification(_qualification);
			technicianQualificationDAO.SaveTechnicianQualificationDescription(_description);
			if (isNewDescription)
			{
				technicianQualificationDAO.SaveTechnicianQualificationDescriptionMapping(_qualification, _description);
			}
		}

		[Transaction]
		private void DeleteTechnicianQualification(TechnicianQualification _qualification)
		{
			// Removes description mappings and descriptions, user mappings and users' references
			// via ResetTechnicianQualification before deleting the qualification itself, so
			// nothing still points to it.
			IList qualificationDescriptions = technicianQualificationDAO.LoadTechnicianQualificationDescriptions(_qualification);
			if(qualificationDescriptions.Count > 0)
			{
				technicianQualificationDAO.DeleteTechnicianQualificationDescriptionMapping(_qualification);
				technicianQualificationDAO.DeleteTechnicianQualificationDescriptions(qualificationDescriptions);
			}
			technicianQualificationDAO.DeleteTechnicianQualificationUserMapping(_qualification);      
			userDAO.ResetTechnicianQualification(_qualification.Id);
			technicianQualificationDAO.DeleteTechnicianQualification(_qualification);
		}
		#endregion
	}
}

/*
 * Serves technician searches and zip code assignments by delegating to an injected DAO. A search
 * runs two DAO queries: one matching the input zip code against technicians' own zip codes, whose
 * rows get a highlight flag, and a general query whose zip code is shortened until something is
 * found. The second set is merged in without repeating technicians already present.
 */
using System;
using System.Data;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;
using log4net.Config;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
	public class TechnicianManager : ITechnicianManager
	{
		private ITechnicianDAO technicianDAO;

		public ITechnicianDAO TechnicianDAO
		{
			set
			{
				technicianDAO = value;
			}
		}
		
		#region ITechnicianManager Members

		public virtual Technician GetById(long _id)
		{
			return technicianDAO.LoadById(_id);
		}

		public DataTable GetAllTechnicians()
		{
			return technicianDAO.GetAllTechnicians();
		}


		public DataTable GetTechnicians(TechnicianSearchParams _searchParams)
		{
			TechnicianSearchParams searchParams = new TechnicianSearchParams(_searchParams);
			// The input zip code moves to the technician zip code filter and is cleared from the
			// general filter, so this first query matches on technicians' assigned zip codes.
			searchParams.TechnicianZipCode = searchParams.ZipCode;
			searchParams.ZipCode = string.Empty;
			searchParams.MaxResultCount = 0; // for real search we need all results

			DataTable matchingTechnicians = technicianDAO.GetTechnicians(searchParams);
			
			DataColumn highlight1 = new DataColumn("highlight", typeof(Boolean));
			matchingTechnicians.Columns.Add(highlight1);
			foreach(DataRow row in matchingTechnicians.Rows)
			{
				row["highlight"] = true;
			}
			
			TechnicianSearchParams searchParamsPartial = new TechnicianSearchParams(_searchParams);
			searchParamsPartial.TechnicianZipCode = null;

			DataTable partiallyMatchingTechnicians = technicianDAO.GetTechnicians(searchParamsPartial);
			string newZipCode = searchParamsPartial.ZipCode.Trim();
			// Drops one trailing character per pass while nothing is found, e.g. 12345 then 1234,
			// 123 and down to an empty string, the last query tried.
			while(partiallyMatchingTechnicians.Rows.Count <= 0 && newZipCode.Length > 0)
			{
                newZipCode = newZipCode.Trim();
                newZipCode = newZipCode.Remove(newZipCode.Length - 1);
				searchParamsPartial.ZipCode = newZipCode;
				partiallyMatchingTechnicians = technicianDAO.GetTechnicians(searchParamsPartial);   
			}

			// Keying both tables on tbUser_ID lets Rows.Contains skip technicians already in the
			// highlighted set; imported rows leave highlight unset.
			matchingTechnicians.PrimaryKey = new DataColumn[] { matchingTechnicians.Columns["tbUser_ID"] };
			partiallyMatchingTechnicians.PrimaryKey = new DataColumn[] { partiallyMatchingTechnicians.Columns["tbUser_ID"] };

			foreach(DataRow row in partiallyMatchingTechnicians.Rows)
			{
				if (!matchingTechnicians.Rows.Contains(row["tbUser_ID"]))
					matchingTechnicians.ImportRow(row);
			}

			return matchingTechnicians;
		}

		public DataTable GetTechnicianZipCodes(long _technicianId)
		{
			// Returns null instead of throwing when the DAO reports no zip codes for the
			// technician.
			DataTable data = null;
			try 
			{
				data = technicianDAO.GetTechnicianZipCodes(_technicianId);
			}
			catch(EmptyResultDataAccessException)
			{
			}
			return data;
		}

		public void DeleteTechnicianZipCodes(long _technicianId)
		{
			technicianDAO.DeleteTechnicianZipCodes(_technicianId);
		}

		public void AddTechnicianZipCodes (long _technicianId, IList<string> _zipCodes)
		{
			technicianDAO.AddTechnicianZipCodes(_technicianId, _zipCodes);
		}
		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Technicians are the tbUser rows of discriminator "T". The zip codes a technician serves are
    /// rows of tbTechnicianZipCode, his qualifications rows of tbUser_tbTechnicianQualification.
    /// </summary>
    public class TechnicianDAO : AbstractDAO, ITechnicianDAO
    {
        internal const string TechnicianColumns = "u.tbUser_ID, u.boUserId, u.loginName, u.firstName, u.lastName, u.street, u.zipCode, u.city, u.email, u.businessPhone, u.mobilePhone, u.tbTechnicianQualification_ID";

        public Technician LoadById(long _id)
        {
            return LoadById<Technician>(_id);
        }

        public DataTable GetAllTechnicians()
        {
            return Query("SELECT " + TechnicianColumns + " FROM tbUser u WHERE u.discriminator = @p0 ORDER BY u.lastName, u.firstName", Technician.DISCRIMINATOR_TECHNICIAN);
        }

        public DataTable GetTechnicians(TechnicianSearchParams _searchParams)
        {
            CaseQueryFilter filter = Filter(_searchParams);
            return Query(filter.Sorted("SELECT " + TechnicianColumns + " FROM tbUser u" + filter.Where, "lastName", "asc", "lastName", _searchParams.MaxResultCount), filter.Values);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the technician has no zip codes.
        /// </summary>
        public DataTable GetTechnicianZipCodes(long _technicianId)
        {
            DataTable zipCodes = Query("SELECT zipCode FROM tbTechnicianZipCode WHERE tbUser_ID = @p0 ORDER BY zipCode", _technicianId);
            if (zipCodes.Rows.Count == 0) throw new Spring.Dao.EmptyResultDataAccessException("Technician " + _technicianId + " has no zip codes");
            return zipCodes;
        }

        public void DeleteTechnicianZipCodes(long _technicianId)
        {
            Execute("DELETE FROM tbTechnicianZipCode WHERE tbUser_ID = @p0", _technicianId);
        }

        public void AddTechnicianZipCodes(long _technicianId, IList<string> _zipCodes)
        {
            foreach (string zipCode in _zipCodes)
            {
                Execute("INSERT INTO tbTechnicianZipCode (tbUser_ID, zipCode) VALUES (@p0, @p1)", _technicianId, zipCode);
            }
        }

        /// <summary>
        /// The conditions of a technician search on tbUser u: the name (first or last, from its
        /// start), the own zip code from its start (ZipCode), a zip code served (TechnicianZipCode),
        /// the qualification (not -1) and a technician left out (TechnicianId).
        /// </summary>
        internal static CaseQueryFilter Filter(TechnicianSearchParams _searchParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("u.discriminator = " + filter.P(Technician.DISCRIMINATOR_TECHNICIAN));
            if (!string.IsNullOrEmpty(_searchParams.Name))
            {
                string name = filter.P(_searchParams.Name);
                filter.Add("(u.lastName ILIKE " + name + " || '%' OR u.firstName ILIKE " + name + " || '%')");
            }
            if (!string.IsNullOrEmpty(_searchParams.ZipCode)) filter.Add("u.zipCode LIKE " + filter.P(_searchParams.ZipCode) + " || '%'");
            if (!string.IsNullOrEmpty(_searchParams.TechnicianZipCode))
            {
                filter.Add("EXISTS (SELECT 1 FROM tbTechnicianZipCode z WHERE z.tbUser_ID = u.tbUser_ID AND z.zipCode = " + filter.P(_searchParams.TechnicianZipCode) + ")");
            }
            if (_searchParams.QualificationID != -1)
            {
                string qualification = filter.P(_searchParams.QualificationID);
                filter.Add("(u.tbTechnicianQualification_ID = " + qualification + " OR EXISTS (SELECT 1 FROM tbUser_tbTechnicianQualification uq WHERE uq.tbUser_ID = u.tbUser_ID AND uq.tbTechnicianQualification_ID = " + qualification + "))");
            }
            if (_searchParams.TechnicianId != null) filter.Add("u.tbUser_ID <> " + filter.P(_searchParams.TechnicianId.Value));
            return filter;
        }
    }
}

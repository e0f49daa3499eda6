/*
 * Loads and saves companies and the parent-child relations between them. It also looks up parent
 * or child ids one level at a time for a set of company ids. The id lookups return plain id lists
 * built from a query table by the private Ids helper, in the same form they take as input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CompanyDAO : AbstractDAO, ICompanyDAO
    {
        public Company LoadById(long _companyId)
        {
            return LoadById<Company>(_companyId);
        }

        public IList LoadByIds(List<long> _companyIds)
        {
            // The ids are bound as one array for ANY(@p0), so an empty list matches no company.
            return LoadCollection<Company>("SELECT * FROM tbCompany WHERE tbCompany_ID = ANY(@p0) ORDER BY companyName", (object)_companyIds.ToArray());
        }

        public Company LoadByExternalCompanyNumber(string _externalCompanyNumber)
        {
            return LoadSingle<Company>("SELECT * FROM tbCompany WHERE externalCompanyNumber = @p0", _externalCompanyNumber);
        }

        /// <summary>
        /// The first company of that name, null when there is none (CompanyManager.IsCompanyDuplicate).
        /// </summary>
        public Company LoadByCompanyName(string _companyName)
        {
            // Ordering by id makes the first match the lowest id when names repeat.
            IList companies = LoadCollection<Company>("SELECT * FROM tbCompany WHERE companyName = @p0 ORDER BY tbCompany_ID", _companyName);
            return companies.Count > 0 ? (Company)companies[0] : null;
        }

        public void UpdateCompanyStatus(long _companyId, int _status, DateTime _dateChanged)
        {
            // Values bind by position: _companyId is @p0 even though it appears last in the SQL,
            // the status is @p1 and the date is @p2.
            Execute("UPDATE tbCompany SET status = @p1, dateLastChanged = @p2 WHERE tbCompany_ID = @p0", _companyId, _status, _dateChanged);
        }

        public void SaveCompany(Company _company)
        {
            SaveObject(_company);
        }

        public void SaveCompanyRelation(CompanyRelation _companyRelation)
        {
            SaveObject(_companyRelation);
        }

        public void DeleteCompanyRelation(CompanyRelation _companyRelation)
        {
            DeleteObject(_companyRelation);
        }

        public CompanyRelation LoadCompanyRelationById(long _companyRelationId)
        {
            return LoadById<CompanyRelation>(_companyRelationId);
        }

        public CompanyRelation LoadCompanyRelationByParentAndChild(long _parentCompanyId, long _childCompanyId)
        {
            return LoadSingle<CompanyRelation>("SELECT * FROM tbCompanyRelation WHERE tbParentCompany_ID = @p0 AND tbChildCompany_ID = @p1", _parentCompanyId, _childCompanyId);
        }

        public List<long> LoadParentIds(List<long> _companyChildIds)
        {
            // DISTINCT removes repeats. For children [5, 7] with relations 1→5, 1→7 and 2→7, the
            // result is the parents 1 and 2, in no defined order.
            return Ids(Query("SELECT DISTINCT tbParentCompany_ID AS id FROM tbCompanyRelation WHERE tbChildCompany_ID = ANY(@p0)", (object)_companyChildIds.ToArray()));
        }

        public List<long> LoadChildIds(List<long> _companyParentIds)
        {
            return Ids(Query("SELECT DISTINCT tbChildCompany_ID AS id FROM tbCompanyRelation WHERE tbParentCompany_ID = ANY(@p0)", (object)_companyParentIds.ToArray()));
        }

        public IList LoadCompanyRelationByChild(long _companyId)
        {
            return LoadCollection<CompanyRelation>("SELECT * FROM tbCompanyRelation WHERE tbChildCompany_ID = @p0", _companyId);
        }

        /// <summary>
        /// Reads the column aliased as id from each row, which is why both id queries name their
        /// column id.
        /// </summary>
        private static List<long> Ids(DataTable _table)
        {
            List<long> ids = new List<long>();
            foreach (DataRow row in _table.Rows)
            {
                ids.Add(Convert.ToInt64(row["id"]));
            }
            return ids;
        }
    }
}

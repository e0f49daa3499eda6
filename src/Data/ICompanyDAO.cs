/*
 * Declares company access: lookups by id, by list of ids, by external number or by name; status
 * update and save; and company relations linking a parent and a child company. LoadParentIds and
 * LoadChildIds map lists of ids to lists of ids, so relations can be followed without loading
 * Company objects.
 */
using System;
using System.Collections.Generic;

namespace CalsaVel.Data
{
    public interface ICompanyDAO
    {
        Domain.Company LoadById(Int64 _companyId);
        System.Collections.IList LoadByIds(List<long> _companyIds);
        Domain.Company LoadByExternalCompanyNumber(String _externalCompanyNumber);
        Domain.Company LoadByCompanyName(String _companyName);
        /// <summary>
        /// Changes status by id with an explicit change date, without saving a loaded Company.
        /// </summary>
        void UpdateCompanyStatus(long _companyId, int _status, DateTime _dateChanged);
        void SaveCompany(Domain.Company _company);
        void SaveCompanyRelation(Domain.CompanyRelation _companyRelation);
        void DeleteCompanyRelation(Domain.CompanyRelation _companyRelation);
        Domain.CompanyRelation LoadCompanyRelationById(long _companyRelationId);
        Domain.CompanyRelation LoadCompanyRelationByParentAndChild(long _parentCompanyId, long _childCompanyId);
        List<long> LoadParentIds(List<long> _companyChildIds);
        List<long> LoadChildIds(List<long> _companyParentIds);
        System.Collections.IList LoadCompanyRelationByChild(long _companyId);
    }
}

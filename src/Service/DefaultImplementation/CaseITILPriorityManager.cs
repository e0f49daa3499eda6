/*
 * Forwards each case-priority operation unchanged to an injected ICaseITILPriorityDAO, which must
 * be assigned through the write-only property before any call. Saving, loading by id, by case and
 * priority or by case, and pruning all happen in the DAO; nothing is checked or cached here.
 */
using System;
using System.Collections.Generic;
using log4net;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Service;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseITILPriorityManager : ICaseITILPriorityManager
    {
        /// <summary>
        /// Write-only injected dependency; if it is left unset, every method fails with a
        /// NullReferenceException.
        /// </summary>
        private ICaseITILPriorityDAO caseITILPriorityDAO;

        public ICaseITILPriorityDAO CaseITILPriorityDAO
        {
            set { this.caseITILPriorityDAO = value; }
        }

        public void SaveCaseITILPriority(CaseITILPriority _caseITILPriority)
        { 
            this.caseITILPriorityDAO.Save(_caseITILPriority);
        }

        public CaseITILPriority GetCaseITILPriorityById(Int64 _Id)
        {
            return caseITILPriorityDAO.LoadById(_Id);
        }

        public CaseITILPriority GetCaseITILPriorityByCaseAndITILPriority(Case _case, ITILPriority _ITILPrioritiy)
        {
            return caseITILPriorityDAO.LoadByCaseAndITILPriority(_case, _ITILPrioritiy);
        }

        public void DeleteCaseITILPrioritiesExceptProvidedITILPriorities(Case _case, System.Collections.IList _retainedITILPriorities )
        {
            caseITILPriorityDAO.DeleteCaseITILPrioritiesExceptProvidedITILPriorities(_case, _retainedITILPriorities);
        }

        public System.Collections.IList GetCaseITILPrioritiesByCase(Case _case)
        {
            return caseITILPriorityDAO.LoadCaseITILPrioritiesByCase(_case);
        }
   }
}

/*
 * Passes an 8D report to its DAO and returns the resulting DataTable of history entries and user
 * list unchanged.
 */
using CalsaVel.Data;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class EightDReportHistoryEntryAndUserListManager : IEightDReportHistoryEntryAndUserListManager
    {
        #region Properties

        /// <summary>
        /// Injected through this setter only; the field stays null until it is set.
        /// </summary>
        public IEightDReportHistoryEntryAndUserListDAO EightDReportHistoryEntryAndUserListDAO
        {
            set
            {
                this.eightDReportHistoryEntryAndUserListDAO = value;
            }
        }

        #endregion Properties

        #region Methods

        public DataTable GetEightDReportHistoryEntryAndUserListAndOrderByDateCreated(EightDReport _report)
        {
            return eightDReportHistoryEntryAndUserListDAO.LoadCaseHistoryEntryAndUserListAndOrderByDateCreated(_report);
        }
        
        #endregion Methods
        
        #region Private members

        private IEightDReportHistoryEntryAndUserListDAO eightDReportHistoryEntryAndUserListDAO;
        
        #endregion Private members
    }
}

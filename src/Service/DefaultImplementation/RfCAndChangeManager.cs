/*
 * Passes change-request searches and the release-related listing unchanged to the
 * IRfCAndChangeDAO. That DAO must first be set through the write-only property, or both calls fail
 * on a null field.
 */
using System.Data;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    public class RfCAndChangeManager : IRfCAndChangeManager
    {
        private IRfCAndChangeDAO _rfCAndChangeDAO;

        public IRfCAndChangeDAO RfCAndChangeDAO
        {
            set { _rfCAndChangeDAO = value; }
        }

        public DataTable SearchRfCAndChange(RfCAndChangeSearchParams parameters)
        {
            return _rfCAndChangeDAO.SearchRfCAndChange(parameters);
        }

        public DataTable GetAllRelateToRelease()
        {
            return _rfCAndChangeDAO.GetAllRelateToRelease();
        }
    }
}

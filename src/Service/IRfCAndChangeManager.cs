/*
 * Declares a combined RfC and change search, and a list of items related to releases, both
 * returned as DataTables.
 */
using CalsaVel.Domain;
using System.Data;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IRfCAndChangeManager
    {
        DataTable SearchRfCAndChange(RfCAndChangeSearchParams parameters);

        DataTable GetAllRelateToRelease();
    }
}

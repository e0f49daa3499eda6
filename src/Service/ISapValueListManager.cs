/*
 * Declares access to parsed SapValueList objects, one by sales organisation id or all as an array.
 */
using CalsaVel.Support.Xml;

namespace CalsaVel.Service
{
    public interface ISapValueListManager
    {
        SapValueList GetParsedValueListBySalesOrganisation(string _salesOrganisationId);

        SapValueList[] GetAllParsedValueLists();
    }
}

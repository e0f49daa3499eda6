namespace CalsaVel.Support
{
    #region Using Directives
    // default namespaces in codegen template
    using System.Data.SqlClient;

    // user namespaces
    using CalsaVel.Dal.Impl;
    using CalsaVel.Domain;
    #endregion

    /// <summary>
    /// Decides the row limit of a search from the meta search's sort command limit.
    /// </summary>
    public interface ISelectTopNumberBehavior
    {
        /// <summary>
        /// Sets the SelectTopNumber property of the search depending on <see cref="IMetaSearch.SortCommandsLimit"/>
        /// </summary>
        /// <param name="_search"></param>
        void SetSelectTopNumber(ISearch _search);
    }
}

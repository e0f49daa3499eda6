namespace CalsaVel.Support
{
    #region Using Directives
    // default namespaces in codegen template
    using System.Data;
    using System.Data.SqlClient;

    // user namespaces
    using CalsaVel.Dal.Impl;
    using CalsaVel.Domain;
    #endregion

    /// <summary>
    /// The interface for building queries from Searches.
    /// </summary>
    public interface IQueryBuilder
    {
        /// <summary>
        /// Executes the given search and returns its results.
        /// </summary>
        /// <param name="_search">The search to execute.</param>
        /// <returns>A data table with the search results.</returns>
        DataTable Execute(ISearch _search);
    }
}

/*
 * Checks company search through CompanyManager. The constructor acts as a role holding
 * Customer.Display.All on a new mandator and saves two companies whose names end in a per-instance
 * unique tag, so keyword searches on that tag see only this test's rows. Find builds a search with
 * one Keyword filter and lets a fact add sorting or a limit before PerformCompanySearch runs it,
 * and Names reads companyName in row order.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// The search engine's rules (meta searches, meta filters, query builder, Searcher) through the
    /// company search of the context's CompanyManager.
    /// </summary>
    [Collection("context")]
    public class SearchTests
    {
        private readonly ICompanyManager companyManager;
        private readonly IMetaSearch companyMetaSearch;
        /// <summary>
        /// Unique per test instance, so companies saved by other tests or earlier runs never match
        /// a search on it.
        /// </summary>
        private readonly string tag = UserArea.Unique("T");

        public SearchTests(ContextFixture _fixture)
        {
            UserArea area = new UserArea(_fixture);
            area.ActAs(area.NewRole(area.NewMandator(), false), "Customer.Display.All");
            companyManager = _fixture.Get<ICompanyManager>("companyManager");
            companyMetaSearch = _fixture.Get<IMetaSearch>("companyMetaSearch");
            companyManager.SaveCompany(new Company { CompanyName = "Acme " + tag });
            companyManager.SaveCompany(new Company { CompanyName = "Beta " + tag });
        }

        private DataTable Find(string _keyword, Action<ISearch> _more = null)
        {
            ISearch search = companyManager.CreateSearch();
            search.AddFilterWithParameter("Keyword", "Keyword", _keyword, companyMetaSearch);
            _more?.Invoke(search);
            return companyManager.PerformCompanySearch(search);
        }

        private static string[] Names(DataTable _table)
        {
            return _table.Rows.Cast<DataRow>().Select(_row => (string)_row["companyName"]).ToArray();
        }

        [Fact]
        public void AFilterKeepsTheRowsThatMatchAndDropsTheOthers()
        {
            // The lowercase 'acme' still finds 'Acme', so keyword matching ignores case, and the
            // unused name 'gamma' finds nothing.
            Assert.Equal(new[] { "Acme " + tag }, Names(Find("acme " + tag)));
            Assert.Empty(Names(Find("gamma " + tag)));

            companyManager.DeleteCompany(companyManager.GetCompanyByCompanyName("Beta " + tag));
            // The bare tag matched both companies; after Beta is deleted it finds only Acme.
            Assert.Equal(new[] { "Acme " + tag }, Names(Find(tag)));
        }

        [Fact]
        public void ASingleUseFilterGivenTwiceIsRefused()
        {
            // A second Keyword filter, even inside a sub-search from AddSearch, is refused, so
            // this filter may appear once per whole search.
            Assert.Throws<InvalidOperationException>(() => Find(tag, _search => _search.AddSearch().AddFilterWithParameter("Keyword", "Keyword", tag, companyMetaSearch)));
        }

        [Fact]
        public void SortCommandsOrderTheRowsAndSelectTopLimitsThem()
        {
            Assert.Equal(new[] { "Beta " + tag, "Acme " + tag }, Names(Find(tag, _search => _search.AddSortCommand(new SortCommand("companyName", ListSortDirection.Descending)))));
            Assert.Equal(new[] { "Acme " + tag }, Names(Find(tag, _search =>
            {
                _search.AddSortCommand(new SortCommand("companyName", ListSortDirection.Ascending));
                // Ascending order puts Acme first, and the limit of 1 keeps only that row, so the
                // limit applies after sorting.
                _search.SelectTopNumber = 1;
            })));
        }
    }
}

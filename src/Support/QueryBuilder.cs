using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CalsaVel.Domain.PersistenceSupport;
using Spring.Data.Common;

namespace CalsaVel.Support
{
    /// <summary>
    /// Runs a search as one SELECT on PostgreSQL through the persistence template. The statement is
    /// the meta search's Select, then a WHERE clause in which every enabled filter of the search
    /// must hold (the condition of its meta filter, or of the child meta filter its ExpressionName
    /// names) and, if there are child searches, at least one of them; then an ORDER BY from the sort
    /// commands, by the meta search's SortColumns; then a LIMIT when SelectTopNumber is above zero.
    /// Every value is bound as a parameter (@p0, @p1, ...).
    /// </summary>
    public class QueryBuilder : IQueryBuilder
    {
        public IPersistenceTemplate PersistenceTemplate { get; set; }

        /// <summary>
        /// The meta searches by their Id, as the Searcher has them.
        /// </summary>
        public Dictionary<string, IMetaSearch> MetaSearches { get; set; }

        public DataTable Execute(ISearch _search)
        {
            MetaSearch metaSearch = (MetaSearch)MetaSearches[_search.MetaId];
            IDbParameters parameters = PersistenceTemplate.CreateDbParameters();
            StringBuilder sql = new StringBuilder(metaSearch.Select);
            string condition = BuildCondition(_search, metaSearch, parameters);

            if (condition.Length > 0)
            {
                sql.Append(" WHERE ").Append(condition);
            }

            List<string> orderBy = new List<string>();

            foreach (SortCommand command in _search.SortCommands)
            {
                // An empty sort field means no sorting.
                if (string.IsNullOrEmpty(command.SortField))
                {
                    continue;
                }

                string column;

                if (!metaSearch.SortColumns.TryGetValue(command.SortField, out column))
                {
                    throw new ArgumentException(string.Format("Sort field '{0}' is not defined in meta search '{1}'.",
                        command.SortField, metaSearch.Id));
                }

                orderBy.Add(column + " " + SortCommand.SortDirectionToString(command.SortDirection));
            }

            if (orderBy.Count > 0)
            {
                sql.Append(" ORDER BY ").Append(string.Join(", ", orderBy.ToArray()));
            }

            if (_search.SelectTopNumber > 0)
            {
                sql.Append(" LIMIT ").Append(Bind(parameters, _search.SelectTopNumber));
            }

            return PersistenceTemplate.DataTableCreateWithParams(CommandType.Text, sql.ToString(), parameters);
        }

        /// <summary>
        /// The conditions of the search's enabled filters joined by AND, with its child searches
        /// joined by OR; empty when nothing narrows the search.
        /// </summary>
        static string BuildCondition(ISearch _search, MetaSearch _metaSearch, IDbParameters _parameters)
        {
            List<string> conditions = new List<string>();

            foreach (IFilter filter in _search.Filters)
            {
                if (!filter.Enabled)
                {
                    continue;
                }

                MetaFilter metaFilter = (MetaFilter)_metaSearch.MetaFilters[filter.Name];

                if (metaFilter == null)
                {
                    throw new InvalidOperationException(string.Format("Filter '{0}' is not defined in meta search '{1}'.",
                        filter.Name, _metaSearch.Id));
                }

                // A child made from a context (MetaFilter.Context) is not in the shared meta
                // search; it has the parent's condition and parameters.
                if (!string.IsNullOrEmpty(filter.ExpressionName) && metaFilter.ChildMetaFilters.ContainsKey(filter.ExpressionName))
                {
                    metaFilter = (MetaFilter)metaFilter.ChildMetaFilters[filter.ExpressionName];
                }

                if (string.IsNullOrEmpty(metaFilter.Condition))
                {
                    continue;
                }

                List<object> names = new List<object>();

                foreach (IFilterParameter blankParameter in metaFilter.CreateBlankParameters())
                {
                    IFilterParameter parameter = filter.Parameters[blankParameter.Name] ?? blankParameter;
                    names.Add(Bind(_parameters, parameter.Value));
                }

                conditions.Add("(" + string.Format(metaFilter.Condition, names.ToArray()) + ")");
            }

            List<string> alternatives = new List<string>();

            foreach (ISearch childSearch in _search.ChildSearches)
            {
                string alternative = BuildCondition(childSearch, _metaSearch, _parameters);

                // A child search that does not narrow makes the whole alternative hold.
                if (alternative.Length == 0)
                {
                    alternatives.Clear();
                    break;
                }

                alternatives.Add("(" + alternative + ")");
            }

            if (alternatives.Count > 0)
            {
                conditions.Add("(" + string.Join(" OR ", alternatives.ToArray()) + ")");
            }

            return string.Join(" AND ", conditions.ToArray());
        }

        static string Bind(IDbParameters _parameters, object _value)
        {
            // Npgsql binds arrays and lists only, while ServiceLevelAgreementManager gives any
            // ICollection<long> of ids.
            ICollection<long> ids = _value as ICollection<long>;

            if (ids != null)
            {
                _value = new List<long>(ids).ToArray();
            }

            string name = "p" + _parameters.Count;
            _parameters.AddWithValue(name, _value);
            return "@" + name;
        }
    }
}

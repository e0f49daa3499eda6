using System;
using System.Collections.Generic;
using System.Data;

namespace CalsaVel.Support
{
    /// <summary>
    /// A filter that searches of a meta search may use, as configured in Config/search.xml: its
    /// parameters in order, and the SQL condition in which {0}, {1}, ... stand for them (a filter
    /// without a condition does not narrow the search). A child meta filter is a variant of the
    /// filter that a filter names by its ExpressionName.
    /// </summary>
    [Serializable]
    public class MetaFilter : IMetaFilter
    {
        /// <summary>
        /// Type name, parameter name and default value (or null) of each parameter, in order.
        /// </summary>
        List<string[]> parameters = new List<string[]>();
        MetaFilterCollection childMetaFilters = new MetaFilterCollection();
        object context;

        public event EventHandler<ContextSettingEventArgs> ContextSetting;

        public string Name { get; set; }
        public bool IsInteractive { get; set; }
        public bool IsDefault { get; set; }
        public bool IsSingle { get; set; }
        public bool ShowFilterNameInSimpleSearch { get; set; }
        public bool AreChildMetaFiltersMandatory { get; set; }
        public string Right { get; set; }

        /// <summary>
        /// The SQL condition over the columns of the meta search's Select; {0}, {1}, ... are
        /// replaced by the bound values of the parameters in their order.
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// The parameters as "Type Name" pairs separated by commas, the type a .NET type name, as
        /// in "System.Int64 CompanyID, System.Boolean showOnlyAssigned".
        /// </summary>
        public string Parameters
        {
            set
            {
                parameters = new List<string[]>();

                foreach (string parameter in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] typeAndName = parameter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    parameters.Add(new[] { typeAndName[0], typeAndName[1], null });
                }
            }
        }

        /// <summary>
        /// The child meta filters as configured; ChildMetaFilters finds them by name.
        /// </summary>
        public IList<IMetaFilter> Children
        {
            set
            {
                foreach (IMetaFilter child in value)
                {
                    childMetaFilters.Add(child);
                }
            }
        }

        public MetaFilterCollection ChildMetaFilters
        {
            get { return childMetaFilters; }
        }

        public FilterParameterCollection CreateBlankParameters()
        {
            FilterParameterCollection blankParameters = new FilterParameterCollection();

            foreach (string[] parameter in parameters)
            {
                blankParameters.Add(FilterParameterCollection.CreateFilterParameter(parameter[1], parameter[0], false, parameter[2]));
            }

            return blankParameters;
        }

        /// <summary>
        /// A DataTable given as context adds a child meta filter for each of its rows, named by the
        /// row's first column and with this filter's parameters and condition, its first parameter
        /// defaulting to that value: UserManager gives the custom attribute templates this way
        /// (tbCustomAttributeTemplate_ID, uiElement) and then finds the child by template id.
        /// </summary>
        public object Context
        {
            get { return context; }
            set
            {
                context = value;
                DataTable rows = value as DataTable;

                if (rows != null)
                {
                    foreach (DataRow row in rows.Rows)
                    {
                        MetaFilter child = (MetaFilter)MemberwiseClone();
                        child.Name = row[0].ToString();
                        child.childMetaFilters = new MetaFilterCollection();
                        child.parameters = new List<string[]>(parameters);
                        child.parameters[0] = new[] { parameters[0][0], parameters[0][1], child.Name };
                        childMetaFilters[child.Name] = child;
                    }
                }

                if (ContextSetting != null)
                {
                    ContextSetting(this, new ContextSettingEventArgs { Context = value, ChildMetaFilters = childMetaFilters });
                }
            }
        }

        /// <summary>
        /// A copy with copies of the child meta filters, so that setting a context on it leaves this
        /// one unchanged.
        /// </summary>
        internal MetaFilter Clone()
        {
            MetaFilter clone = (MetaFilter)MemberwiseClone();
            clone.childMetaFilters = new MetaFilterCollection();

            foreach (MetaFilter child in childMetaFilters)
            {
                clone.childMetaFilters.Add(child.Clone());
            }

            return clone;
        }
    }
}

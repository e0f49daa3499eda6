using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Xml;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for ICaseTemplateManager.
    /// </summary>
    public interface ICaseTemplateManager
    {
        /// <summary>
        /// Gets the case templates.
        /// </summary>
        /// <param name="_documents">The _documents.</param>
        /// <returns></returns>
        Dictionary<string, string> GetCaseTemplates(XmlDocument[] _documents);

        /// <summary>
        /// Creates the case from template.
        /// </summary>
        /// <param name="_selectedItem">The _selected item.</param>
        /// <param name="_currentCustomer">The _current customer.</param>
        /// <param name="_documents">The _documents.</param>
        bool CreateCaseFromTemplate(ListItem _selectedItem, Customer _currentCustomer, XmlDocument[] _documents);


    }
}

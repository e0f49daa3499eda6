using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Xml;
using CalsaVel.Dao;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Specific implementation for manage the case templates.
	/// 
	/// </summary>
	public class CaseTemplateManager : ICaseTemplateManager
	{
		/// <summary>
		/// Log4Net logger
		/// </summary>
		private readonly ILog log = LogManager.GetLogger(typeof(CaseTemplateManager));
        private const string DISPLAY_NAME = "displayname";
        private const string CASE_TEMPLATES_NODE = "caseTemplates";
        private const string CHILD_NODE_TITLE = "title";
        private const string CHILD_NODE_DESCRIPTION = "description";
        private const string CHILD_NODE_STATE = "state";
        private const string CHILD_NODE_CATEGORY = "category";
        private const string CHILD_NODE_SOLUTION = "solution";
        
		private ISupportCategoryManager supportCategoryManager;
        private ICaseSolutionManager caseSolutionManager;
        private ICaseTemplateWorkflowManager caseTemplateWorkflowManager;
		private ICasePriorityManager casePriorityManager;
        private IUserContextManager userContextManager;
		private ISupportLevelManager supportLevelManager;
        private IGlobalSettings globalSettings;

        #region Interface setter
        /// <summary>
        /// Sets the ISupportCategoryManager
        /// </summary>
        public ISupportCategoryManager SupportCategoryManager
        {
            set { supportCategoryManager = value; }
        }

        /// <summary>
        /// Sets the ICaseSolutionManager
        /// </summary>
        public ICaseSolutionManager CaseSolutionManager
        {
            set { caseSolutionManager = value; }
        }

        /// <summary>
        /// Sets the ICaseTemplateWorkflowManager
        /// </summary>
        public ICaseTemplateWorkflowManager CaseTemplateWorkflowManager
        {
            set { caseTemplateWorkflowManager = value; }
        }

		/// <summary>
		/// Sets the ICasePriorityManager
		/// </summary>
		public ICasePriorityManager CasePriorityManager
		{
			set { casePriorityManager = value; }
		}

        /// <summary>
        /// Sets the IUserContextManager
        /// </summary>
        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

		/// <summary>
		/// Sets the ISupportLevelManager
		/// </summary>
		public ISupportLevelManager SupportLevelManager
		{
			set { supportLevelManager = value; }
		}

        /// <summary>
        /// Sets the IGlobalSettings 
        /// </summary>
        public IGlobalSettings GlobalSettings 
        {
            set { globalSettings = value; }
        }
        #endregion

        #region ICaseTemplateManager Members

        /// <summary>
        /// Fills dictionary with case template names.
        /// </summary>
        /// <param name="_documents">array of case template xml documents</param>
        /// <returns>dictionary</returns>
        public Dictionary<string, string> GetCaseTemplates(XmlDocument[] _documents)
        {
            log.Debug("Get the display name for the list control");
            // Create & fill the dictionary with DisplayNames.
            // The key is the FileId of the Xml Template + the delimiter sign + the relative number of the item in the template file,
            // because only the display names with a value unequal to an empty string will be added to the dictionary.
            // WebControlID | TemplateFileID + '#' + ItemIDInTemplateFile | DisplayName
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // A null array gives an empty dictionary rather than an error.
            if (_documents != null)
            {
                // GetDisplayName
                for (int fileId = 0; fileId < _documents.Length; fileId++)
                {
                    GetDisplayName(dictionary, _documents[fileId], fileId);
                }
            }
            return dictionary;
        }

		/// <summary>
		/// Create a support case by the selected template.
		/// </summary>
		/// <param name="_selectedItem">selected menu item</param>
		/// <param name="_currentCustomer">case template customer</param>
		/// <param name="_documents">array of case template xml documents</param>
		/// <returns><c>true</c> successfully created, otherwise <c>false</c></returns>
        public bool CreateCaseFromTemplate(ListItem _selectedItem, Customer _currentCustomer, XmlDocument[] _documents)
        {
            // Create new SupportCase
            Case supportCase = new Case();
            CaseSolution caseSolution = new CaseSolution();
            supportCase.customer = _currentCustomer;
            // Where in the array is the document with the xml information for this item? (FileID)
            int fileIndex = GetFileID(_selectedItem);
            // Parse case information from xml Template
            if (!ParseCaseFromTemplate(_documents[fileIndex], _selectedItem.Text, supportCase, caseSolution))
            {
                log.Error("Support case from template cannot be created. Please check your templates.");
                return false;
            }

			// The priority is computed only after parsing, because the workflow receives the case
			// with the category and other fields the template set. The fallback flag allows a
			// priority to be picked when no default priority exists.
			PriorityWorkflowParameters workflowParameters = new PriorityWorkflowParameters(supportCase);
			workflowParameters.DoFallbackForEmptyDefaultPriority = true;
            PriorityWorkflowResult workflowResult = casePriorityManager.GetCasePriorities(workflowParameters);
			supportCase.priority = workflowResult.SelectedPriority;

			supportCase.discriminator = "I";
			supportCase.entrance = 0;
			supportCase.replyType = 0;
			// A new case from a template always starts at the lowest support level.
			supportCase.supportLevel = supportLevelManager.GetLowestSupportLevel();
			// The creation time is stored in UTC, like the solution's creation time.
			supportCase.dateCreated = DateTime.UtcNow;
            supportCase.createdByUser = userContextManager.CurrentUser;
            // The customer's locale has precedence. Otherwise the default locale of the mandator
            // of the category from the template is used.
            if (_currentCustomer.locale != null)
            {
                supportCase.supportLocale = _currentCustomer.locale;
            }
            else
            {
                supportCase.supportLocale =  supportCase.supportCategory.mandator.defaultLocale;
            }
            try
            {
                // The case is saved before its solution, because the solution refers to the case.
                caseTemplateWorkflowManager.SaveCaseWithStatusWorkflow(supportCase);
            }
            catch (SendNotificationException ex)
            {
                log.WarnFormat("Email could not be sent, while creating case: {0} from template. Error: {1}", supportCase.boSupportCaseId, ex.Message);
            }
            catch (Exception ex)
            {
                log.Error("Error by saving the support case.", ex);
                return false;
            }
            // Save casesolution if there is one.
            if (caseSolution.supportCase != null)
            {
                caseSolutionManager.SaveCaseSolution(caseSolution);
            }
            return true;
        }
        #endregion

        #region create case templates methods
        /// <summary>
        /// Adds the non-empty display names of a case template document to the dictionary.
        /// </summary>
        /// <param name="_dictionary">dictionary</param>
        /// <param name="_document">xml case template document</param>
        /// <param name="_fileID">file id</param>
        private void GetDisplayName(Dictionary<string, string> _dictionary, XmlDocument _document, int _fileID)
        {
            XmlNode xmlNode = _document.SelectSingleNode(CASE_TEMPLATES_NODE);
            // The root element must be named caseTemplates. A root without children adds nothing.
            if (xmlNode.HasChildNodes)
            {
                //xmlNode.FirstChild (first template definition among possible multiple definitions)
                XmlNode firstChildNode = xmlNode.FirstChild;
                for (int actualIndex = 0; firstChildNode != null; firstChildNode = firstChildNode.NextSibling)
                {
                    //Child nodes of xmlNode.FirstChild - the DisplayName node
                    for (int i = 0; i < firstChildNode.ChildNodes.Count; i++)
                    {
                        // Only the first non-empty displayname child is used. A template whose
                        // display name is empty gets no entry, but it still uses up an index.
                        if (firstChildNode.ChildNodes[i].Name.Equals(DISPLAY_NAME) && !firstChildNode.ChildNodes[i].InnerText.Equals(string.Empty))
                        {
                            // The key is the file index, '#', then the template's position among
                            // all sibling nodes of the root. For example, the third template in
                            // the second file gives "1#2". The position also counts templates
                            // without a usable display name, so keys can have gaps. Each template
                            // adds at most one key, so keys stay unique within one file.
                            _dictionary.Add(_fileID + "#" + actualIndex, firstChildNode.ChildNodes[i].InnerText);
                            break; // exit the inner loop, all other child nodes can be ignored with the exception of node name displayname
                        }
                    }
                    // This runs for every sibling, whether or not it was added, so the index stays
                    // the node's position in the file.
                    actualIndex++;
                }

                
            }
        }
        #endregion

        #region helper routines
        /// <summary>
        /// Returns the file id from the menu item
        /// </summary>
        /// <param name="_selectedItem">selected menu item</param>
        /// <returns>file id</returns>
        private int GetFileID(ListItem _selectedItem)
        {
            //NOTE: You have to know the menu item value: (FileID + "#" + FileIndex)
            int delimiter = _selectedItem.Value.IndexOf("#");
            // The value must have the form "fileId#index". The part before '#' is parsed as the
            // position in the documents array. For example, "1#2" gives 1. A value without '#'
            // makes IndexOf return -1, and Substring then throws.
            return Convert.ToInt32(_selectedItem.Value.Substring(0, delimiter));
        }

        /// <summary>
        /// Parses the support case with a specific case template.
        /// </summary>
        /// <param name="_document">case template xml document</param>
        /// <param name="_templateDescription">description in the selected xml case template</param>
        /// <param name="_supportCase">reference to support case</param>
        /// <param name="_caseSolution">reference to support case solution</param>
        private bool ParseCaseFromTemplate(XmlDocument _document, string _templateDescription, Case _supportCase, CaseSolution _caseSolution)
        {
            //Select DisplayName in Xml File
            XmlNode xmlTempateNode = _document.SelectSingleNode(CASE_TEMPLATES_NODE);
            if (xmlTempateNode.HasChildNodes)
            {
                // Get selected CaseTemplate node
                for (XmlNode firstChildNode = xmlTempateNode.FirstChild; firstChildNode != null;
                     firstChildNode = firstChildNode.NextSibling)
                {
                    if (CheckIsCorrectNode(firstChildNode, _templateDescription))
                    {
                        //Child nodes of XmlTempateNode.FirstChild - the DisplayName node
                        for (int i = 0; i < firstChildNode.ChildNodes.Count; i++)
                        {
                            switch (firstChildNode.ChildNodes[i].Name)
                            {
                                case CHILD_NODE_TITLE:
                                    // An empty title rejects the whole template, even if the other
                                    // fields were already copied onto the case.
                                    if (firstChildNode.ChildNodes[i].InnerText.Equals(string.Empty))
                                    {
                                        log.ErrorFormat("Error parsing incident template '{0}': Title is empty!", _templateDescription);
                                        return false;
                                    }
                                    _supportCase.problemTitle = firstChildNode.ChildNodes[i].InnerText;
                                    break;
                                case CHILD_NODE_DESCRIPTION:
                                    if (firstChildNode.ChildNodes[i].InnerText.Equals(string.Empty))
                                    {
                                        log.ErrorFormat("Error parsing incident template '{0}': Description is empty!", _templateDescription);
                                        return false;
                                    }
                                    _supportCase.problemDescription = firstChildNode.ChildNodes[i].InnerText;
                                    break;
                                case CHILD_NODE_STATE:
                                    // The state text must exactly match one of the names in
                                    // SetCaseState. The match is case-sensitive.
                                    if (!SetCaseState(firstChildNode.ChildNodes[i].InnerText, _supportCase))
                                    {
                                        log.ErrorFormat("Error parsing incident template '{0}': Provided status '{1}' is unsupported.", _templateDescription, firstChildNode.ChildNodes[i].InnerText);
                                        return false;
                                    }
                                    break;
                                case CHILD_NODE_CATEGORY:
                                    // The category must be a numeric id that the category manager
                                    // can resolve.
                                    if (!SetSupportCategory(firstChildNode.ChildNodes[i].InnerText, _supportCase))
                                    {
                                        log.ErrorFormat("Error parsing incident template '{0}': Provided category '{1}' cannot be set.", _templateDescription, firstChildNode.ChildNodes[i].InnerText);
                                        return false;
                                    }
                                    break;
                                case CHILD_NODE_SOLUTION:
                                    // If there is a casesolution available, remember it
                                    if (!firstChildNode.ChildNodes[i].InnerText.Equals(string.Empty))
                                    {
                                        // The solution gets its own timestamp. It is not shown to
                                        // the customer by default, and the current user is
                                        // recorded as its author.
                                        _caseSolution.dateCreated = DateTime.UtcNow;
                                        _caseSolution.solutionText = firstChildNode.ChildNodes[i].InnerText;
                                        _caseSolution.sendToCustomer = false;
                                        // Linking the case here is the marker that
                                        // CreateCaseFromTemplate checks before it saves the
                                        // solution.
                                        _caseSolution.supportCase = _supportCase;
                                        _caseSolution.user = userContextManager.CurrentUser;
                                    }
                                    break;
                            }
                        }
                    }
                }
                // This is true whenever the root has child nodes, even if no template matched.
                // Fields no template supplied keep their defaults.
                return true;
            }
            // The root has no template nodes, so no case can be built.
            return false;
        }

        /// <summary>
        /// Checks node is a correct node.
        /// </summary>
        /// <param name="_node">node to check</param>
        /// <param name="_templateDescription">selected case template description</param>
        /// <returns><c>true</c> correct node, otherwise <c>false</c></returns>
        private bool CheckIsCorrectNode(XmlNode _node, string _templateDescription)
        {
             //Child nodes of XmlTempateNode.FirstChild - the DisplayName node
            for (int i = 0; i < _node.ChildNodes.Count; i++)
            {
                if (_node.ChildNodes[i].Name.Equals(DISPLAY_NAME))
                {
                    // Only the first displayname child decides the match. Later displayname
                    // children are never compared.
                    return _node.ChildNodes[i].InnerText.Equals(_templateDescription);
                }
            }
            // A node without a displayname child never matches.
            return false;
        }

        /// <summary>
        /// Sets the xml case status to a support case object.
        /// </summary>
        /// <param name="_caseState">case status</param>
        /// <param name="_supportCase">support case</param>
        /// <returns><c>true</c> case status is correct, otherwise <c>false</c></returns>
        private bool SetCaseState(string _caseState, Case _supportCase)
        {
            bool correct = true;
            switch (_caseState)
            {
                case "Open":
                    // These numeric codes are the persisted case status values. Renumbering them
                    // changes the meaning of stored cases.
                    _supportCase.caseStatus = 0;
                    break;
                case "Solved":
                    _supportCase.caseStatus = 1;
                    break;
                case "Messaged":
                    _supportCase.caseStatus = 2;
                    break;
                case "Closed":
                    _supportCase.caseStatus = 3;
                    break;
                case "Invoiced":
                    _supportCase.caseStatus = 4;
                    break;
                case "OnHold":
                    _supportCase.caseStatus = 5;
                    break;
                // Any unknown or differently cased state name makes the template invalid.
                default:
                    correct = false;
                    break;
            }
            return correct;
        }

        /// <summary>
        /// Sets the xml support category to support case object, otherwise return false.
        /// </summary>
        /// <param name="_supportCategory">support category</param>
        /// <param name="_supportCase">support case</param>
        /// <returns>support category successfully added to support case</returns>
        private bool SetSupportCategory(string _supportCategory, Case _supportCase)
        {
            bool correct = true;
            try
            {
                // A non-numeric id makes the conversion throw. Any exception, including one from
                // the lookup, is reported as false rather than passed on.
                long supportCategoryID = Convert.ToInt64(_supportCategory);
                _supportCase.supportCategory = supportCategoryManager.GetSupportCategoryById(supportCategoryID);
            }
            catch (Exception)
            {
                correct = false;
            }
            return correct;
        }

        #endregion
    }

    #region CaseTemplate structure
    /*  Structure of the incident template xml-file:
     
        <caseTemplates>
            <caseTemplate>
            <displayname>{USA} Deutsch:Sorry</displayname>
            <title>Urlaub</title>
            <description>Keine Probleme verursocht mit der Ausrede Urlaub</description>
            <state>Closed</state>
            <category>3</category>
            <solution>Neue Beschreibung verfolgen</solution>
            </caseTemplate>
            <caseTemplate>
            <displayname>{USA} Deutsch:Weihnachten</displayname>
            <title>Titelzeile</title>
            <description>Langtext</description>
            <state>Messaged</state>
            <category>1</category>
            </caseTemplate>
        </caseTemplates>
     
    */
    #endregion
}

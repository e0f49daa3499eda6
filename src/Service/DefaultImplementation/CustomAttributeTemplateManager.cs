/*
 * Manages custom attribute templates, their localized descriptions and their group assignments.
 * Many methods pass straight through to the injected template DAO, while save and delete add rules
 * around it. Saving sets the mandator from the current user's role, except for the Customer,
 * Company and CompanyRelation owner classes. It then rejects a bo id already used by another
 * template of the same owner class and mandator, and persists. The description-aware save and the
 * delete both run as marked transactions and, when a descriptionChangedAware listener is set,
 * notify it after all writes. The display-order sort renumbers template ids into consecutive
 * positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net.Configuration;

using Spring.Dao;
using Spring.Transaction.Interceptor;

using CalsaVel.Domain;
using CalsaVel.Support;

using log4net;

using CalsaVel.Data;

using Spring.Context;
using Spring.Context.Support;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Business logic class for CustomAttributeTemplate object. 
	/// </summary>
    public class CustomAttributeTemplateManager : ICustomAttributeTemplateManager, IDescriptionManager
    {
        #region variables

        /// <summary>
        /// Shared by all instances; it records the creation of new templates at debug level.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(typeof (CustomAttributeTemplateManager));

        /// <summary>
        /// Every load, save and delete below goes through this DAO, so it must be injected before
        /// any method is called.
        /// </summary>
        private ICustomAttributeTemplateDAO customAttributeTemplateDAO;

        /// <summary>
        /// Used to drop and re-create a template's group assignments on save and to drop them on
        /// delete.
        /// </summary>
        private ICustomAttributeGroupAndCustomAttributeTemplateRelationManager
            customAttributeGroupAndCustomAttributeTemplateRelationManager;

        /// <summary>
        /// Optional listener. When it is null, save and delete skip the refresh notification and
        /// nothing else changes.
        /// </summary>
        private IDescriptionChangedAware descriptionChangedAware;
        /// <summary>
        /// Supplies the current user, whose role's mandator scopes saves, the bo id uniqueness
        /// check and the searches. It also supplies the login name for the creation log.
        /// </summary>
        private IUserContextManager userContextManager;

        /// <summary>
        /// Its defaultLocale is the fallback when the mandator passed to the description search has
        /// no default locale of its own.
        /// </summary>
        private IGlobalSettings globalSettings;

        #endregion

        #region properties

        /// <summary>
        /// Set via Dependency Injection.
        /// </summary>
        public ICustomAttributeTemplateDAO CustomAttributeTemplateDAO
        {
            get { return customAttributeTemplateDAO; }
            set { customAttributeTemplateDAO = value; }
        }

        /// <summary>
        /// Setter to Inject the ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.
        /// </summary>
        public ICustomAttributeGroupAndCustomAttributeTemplateRelationManager
            CustomAttributeGroupAndCustomAttributeTemplateRelationManager
        {
            set { customAttributeGroupAndCustomAttributeTemplateRelationManager = value; }
        }

        /// <summary>
        /// Property that controls whether the subclass implements the IDescriptionChangedAware interface and should be notified about description changes.
        /// </summary>
        public IDescriptionChangedAware DescriptionChangedAware
        {
            get { return descriptionChangedAware; }
            set { descriptionChangedAware = value; }
        }

        /// <summary>
        /// User context manager is needed to determine the data of the user logged in.
        /// </summary>
        public IUserContextManager UserContextManager
        {
            get { return userContextManager; }
            set { userContextManager = value; }
        }

        /// <summary>
        /// Setter to inject the globalsettings interface.
        /// </summary>
        /// <value>The global settings.</value>
        public IGlobalSettings GlobalSettings
        {
            set { globalSettings = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Load the customAttributeTemplate with ownerClass, bo custom attribute template id and mandator
        /// </summary>
        public CustomAttributeTemplate GetCustomAttributeTemplateByFilter(string _ownerClass, string _boCustomAttributeTemplateId, Mandator _mandator)
        {
            return customAttributeTemplateDAO.LoadCustomAttributeTemplateByFilter(_ownerClass, _boCustomAttributeTemplateId, _mandator);
        }

        /// <summary>
        /// Load a list of custom attribute templates that belong to a specific custom attribute group.
        /// </summary>
        public IList GetCustomAttributeTemplatesByCustomAttributeGroup(CustomAttributeGroup _group)
        {
            return customAttributeTemplateDAO.LoadCustomAttributeTemplatesByCustomAttributeGroup(_group);
        }

        /// <summary>
        /// Load a list of custom attribute templates for a specific ownerClass and group sorted by display order.
        /// </summary>
        public IList GetCustomAttributeTemplatesInDisplayOrder(string _ownerClass, CustomAttributeGroup _group, Mandator _mandator, bool _visibleInPool)
        {
            return customAttributeTemplateDAO.LoadCustomAttributeTemplatesInDisplayOrder(_ownerClass, _group, _mandator, _visibleInPool);
        }

        /// <summary>
        /// Calls the Dao-Level.
        /// </summary>
        /// <param name="_ownerClass"></param> 
        /// <param name="_mandator"></param>
        /// <returns></returns>
        public IList GetCustomAttributeTemplatesByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden)
        {
            return customAttributeTemplateDAO.LoadCustomAttributeTemplatesByFilter(_ownerClass, _mandator, _includeHidden);
        }

        /// <summary>
        /// Same filter as the list variant but returns a DataTable of ids. It adds the
        /// _visibleInPool flag.
        /// </summary>
        public DataTable GetCustomAttributeTemplatesIdsByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden, bool _visibleInPool)
        {
            return customAttributeTemplateDAO.LoadCustomAttributeTemplatesIdsByFilter(_ownerClass, _mandator, _includeHidden, _visibleInPool);
        }

        /// <summary>
        /// Load all custom attribute descriptions into a hash table, so that the method 
        /// SortCustomAttributeTemplatesByDescription can count the used descriptions, not only the default descriptions.
        /// </summary>
        public virtual Hashtable GetAllDescriptions()
        {
            // Keys combine a locale id and a template id. For example, a row with boLocaleId "en"
            // and tbCustomAttributeTemplate_ID 7 is stored under "en-7".
            Hashtable ht = new Hashtable();

            DataTable tbl = customAttributeTemplateDAO.LoadAllCustomAttributeTemplateDescriptions();
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                string rowKey = tbl.Rows[i]["boLocaleId"] + "-" + tbl.Rows[i]["tbCustomAttributeTemplate_ID"];
                // Hashtable.Add throws ArgumentException on a duplicate key, so two rows with the
                // same locale and template id abort the whole load.
                ht.Add(rowKey, tbl.Rows[i]["description"]);
            }

            // The second pass adds one entry per template, keyed "DEFAULT-" plus its Id and
            // holding its bo id. For example, template 7 with bo id "Prio" gives "DEFAULT-7" ->
            // "Prio".
            IList audits = customAttributeTemplateDAO.LoadAllCustomAttributeTemplates();
            for (int i = 0; i < audits.Count; i++)
            {
                CustomAttributeTemplate auditTemplate = (CustomAttributeTemplate) audits[i];
                string rowKeydef = "DEFAULT-" + auditTemplate.Id;
                ht.Add(rowKeydef, auditTemplate.boCustomAttributeTemplateId);
            }

            return ht;
        }

		/// <summary>
		/// Get a custom attribute template description. If no exisiting description is found, 
		/// the method returns a new object with the correct mandator set.
		/// </summary>
		public Description GetCustomAttributeTemplateDescription(CustomAttributeTemplate _customAttributeTemplate, Locale _locale)
		{
			// Starts from a fresh object so the method returns a Description even when nothing is
			// loaded.
			Description description = new Description();
			// A template that has not been saved yet cannot have a stored description, so the DAO
			// query is skipped.
			if (_customAttributeTemplate.isPersistent())
			{
				try
				{
					// EmptyResultDataAccessException means the template has no description for
					// this locale. It is swallowed, and the fresh object is kept.
					description = customAttributeTemplateDAO.LoadCustomAttributeTemplateDescription(_customAttributeTemplate, _locale);
				}
				catch (EmptyResultDataAccessException)
				{
				}
			}
			// Only a new description gets the template's mandator and the requested locale, so
			// saving it later stores it in the right scope. A loaded description keeps its stored
			// values.
			if (! description.isPersistent()) // no description found
			{
				description.mandator = _customAttributeTemplate.mandator;
				description.locale = _locale;
			}

			return description;
		}

        /// <summary>
        /// Load a custom attribute templates with description by a specific ownerClass (Case, Company, Customer, User).
        /// </summary>
        public DataTable SearchCustomAttributeTemplatesWithDescription(Locale _locale, string _ownerClass, bool _includeHidden, Mandator _mandator, string _sortColumn, string _sortOrder)
        {
            // Defaults _visibleInPool to false.
            return SearchCustomAttributeTemplatesWithDescription(_locale, _ownerClass, _includeHidden, _mandator, _sortColumn, _sortOrder, false);
        }
        public DataTable SearchCustomAttributeTemplatesWithDescription(Locale _locale, string _ownerClass, bool _includeHidden, Mandator _mandator, string _sortColumn, string _sortOrder, bool _visibleInPool)
        {
            // _mandator must not be null. Its own default locale wins, and the global default
            // locale is used only when the mandator has none. The result is passed to the DAO next
            // to the requested locale.
            Locale defaultLocale = _mandator.defaultLocale;
            if (defaultLocale == null)
            {
                defaultLocale = globalSettings.defaultLocale;
            }
            DataTable tbl = customAttributeTemplateDAO.LoadCustomAttributeTemplatesWithDescription(_locale, _ownerClass, null, _includeHidden, _visibleInPool, _mandator, _sortColumn, _sortOrder, defaultLocale);
            return tbl;
        }

		/// <summary>
		/// Save a custom attribute template object with description. 
		/// </summary>
		public void SaveCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate)
		{
            // This overwrites any mandator the caller set. Customer, Company and CompanyRelation
            // templates are stored with a null mandator; every other owner class gets the current
            // role's mandator.
            if (! _customAttributeTemplate.ownerClass.Equals("Customer")&&
                ! _customAttributeTemplate.ownerClass.Equals("Company")&&
                ! _customAttributeTemplate.ownerClass.Equals("CompanyRelation") )
            {
			    _customAttributeTemplate.mandator = userContextManager.CurrentUser.currentRole.mandator;
            }
            else
            {
                _customAttributeTemplate.mandator = null;
            }

            // This check must follow the mandator assignment, because IsBoIdValid filters existing
            // templates by that mandator.
            bool isTemplateUnique = IsBoIdValid(_customAttributeTemplate);
            if (isTemplateUnique)
            {
                // Captured before the save, because saving makes the template persistent and would
                // hide that it was new.
                bool isNew = !_customAttributeTemplate.isPersistent();

                customAttributeTemplateDAO.SaveCustomAttributeTemplate(_customAttributeTemplate);
                if (isNew)
                {
                    // Logged for newly created templates only. A null mandator is written as
                    // "NULL".
                    log.Debug(string.Format("New Custom Attribute Template with boId '{0}' of ownerClass '{1}' for mandator '{2}' has been created by user '{3}'.",
                        _customAttributeTemplate.boCustomAttributeTemplateId,
                        _customAttributeTemplate.ownerClass,
                        _customAttributeTemplate.mandator!=null?_customAttributeTemplate.mandator.boMandatorId:"NULL",
                        userContextManager.CurrentUser.loginName  
                        ));
                }
            }
            else
            {
                // On a duplicate bo id nothing is saved, and the ArgumentException names the
                // _customAttributeTemplate parameter.
                string message = string.Format("boCustomAttributeTemplateId {0} is not unique for ownerClass: {1}", _customAttributeTemplate.boCustomAttributeTemplateId,_customAttributeTemplate.ownerClass);
                throw new ArgumentException(message, "_customAttributeTemplate");
            }
		}

        /// <summary>
        /// Saves the CustomAttributeTemplateAndItsDescription. 
        /// </summary>
        /// <param name="_customAttributeTemplate">The _customAttributeTemplate.</param>
        /// <param name="_description">The _description.</param>
        /// <param name="_customAttributeTemplateRelations">CustomAttributeTemplateRelationParameters to create</param>
        [Transaction()]
        public void SaveCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate, Description _description, List<CustomAttributeTemplateRelationParameter> _customAttributeTemplateRelations)
        {
            // Captured before the description is saved. It decides below whether the
            // template-to-description mapping has to be created.
            bool isNew = ! _description.isPersistent();

            // The description's bo id follows the template's bo id. For example, "Prio" becomes
            // "CustomAttributePrio". It is reassigned on every save so the two stay in step.
            _description.boDescriptionId = "CustomAttribute" + _customAttributeTemplate.boCustomAttributeTemplateId;
            // The template is saved first. A duplicate bo id throws here, before the description
            // or any relation is written. Because the method is marked [Transaction], Spring's
            // transaction interception can roll back the earlier steps if a later one fails.
            SaveCustomAttributeTemplate(_customAttributeTemplate);
            customAttributeTemplateDAO.SaveCustomAttributeTemplateDescription(_description);

            if (isNew )
            {
                // The mapping is created once, when the description is new. An existing
                // description is already linked, so it is not mapped again.
                customAttributeTemplateDAO.SaveCustomAttributeTemplateDescriptionMapping(_customAttributeTemplate, _description);
            }

            // Create CustomATtributeTemplateAndCustomAttributeGroupRelation
            if (_customAttributeTemplateRelations != null)
            {
                // remove old ones first
                customAttributeGroupAndCustomAttributeTemplateRelationManager.DeleteCustomAttributeTemplateRelations(
                    _customAttributeTemplate);

                // save new ones
                foreach (CustomAttributeTemplateRelationParameter cate in _customAttributeTemplateRelations)
                {
                    // Reached only after all existing relations were deleted, so the list is the
                    // complete new set. An empty list clears every assignment, while a null list
                    // leaves the stored ones untouched.
                    customAttributeGroupAndCustomAttributeTemplateRelationManager.
                        AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(cate);
                }
            }

            // The notification comes last, after the template, description, mapping and relations
            // are written.
            if (descriptionChangedAware != null)
            {
                descriptionChangedAware.OnDescriptionRefreshRequired(this);
            }
        }

        /// <summary>
        /// Load a custom attribute tenplate by id.
        /// </summary>
        public CustomAttributeTemplate GetCustomAttributeTemplateById(long _id)
        {
            return customAttributeTemplateDAO.LoadCustomAttributeTemplateById(_id);
        }

        /// <summary>
        /// Delete a custom attribute template object.
        /// </summary>
        [Transaction()]
        public void DeleteCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate)
        {
            //delete all relations
            customAttributeGroupAndCustomAttributeTemplateRelationManager.DeleteCustomAttributeTemplateRelations(_customAttributeTemplate);

            // Descriptions are loaded before anything is removed. The mapping rows are deleted
            // before the descriptions they link to, and both before the template itself. When
            // there are no descriptions, only the template and its relations are removed.
            IList descriptions = customAttributeTemplateDAO.LoadCustomAttributeTemplateDescriptions(_customAttributeTemplate);
            if (descriptions.Count > 0)
            {
                customAttributeTemplateDAO.DeleteCustomAtttributeTemplateDescriptionMappings(_customAttributeTemplate);
                customAttributeTemplateDAO.DeleteCustomAtttributeTemplateDescriptions(descriptions);
            }

            // The template row goes last, after its group relations, mappings and descriptions.
            customAttributeTemplateDAO.DeleteCustomAtttributeTemplate(_customAttributeTemplate);

            // Sends the same refresh notification as the save, after the delete.
            if (descriptionChangedAware != null)
            {
                descriptionChangedAware.OnDescriptionRefreshRequired(this);
            }
        }

		/// <summary>
		/// Returns false when another template of the same owner class and mandator, with a
		/// different Id, has an equal bo id. The template itself matches by Id, so re-saving it
		/// under its own bo id stays valid.
		/// </summary>
		public bool IsBoIdValid(CustomAttributeTemplate _currentTemplate)
		{
			bool isValid = true;
			// Hidden templates are included (true), so a hidden template also blocks reuse of its
			// bo id.
			IList templates = GetCustomAttributeTemplatesByFilter(_currentTemplate.ownerClass, _currentTemplate.mandator, true);
            foreach (CustomAttributeTemplate template in templates)
			{
				// string.Equals is ordinal and case-sensitive. For example, an existing "Prio"
				// with Id 5 blocks a new "Prio" with another Id, but not "prio".
				if (template.boCustomAttributeTemplateId.Equals(_currentTemplate.boCustomAttributeTemplateId))
				{
					if (template.Id != _currentTemplate.Id)
					{
						isValid = false;
					}
				}
			}

			// The loop does not stop at the first conflict. The result is the same, because
			// isValid is only ever set to false.
			return isValid;
		}

        /// <summary>
        /// Defaults _mergeGroupsToOneColumn to false.
        /// </summary>
        public DataTable SearchAllCustomAttributeTemplatesWithDescription(Locale _locale, string[] _keywords, bool _isAlreadyAssigned, string _sortColumn, string _sortOrder)
        {
            return SearchAllCustomAttributeTemplatesWithDescription(_locale, _keywords, _isAlreadyAssigned, _sortColumn, _sortOrder, false);
        }
        /// <summary>
        /// Load custom attribute templates with description .
        /// </summary>
		public DataTable SearchAllCustomAttributeTemplatesWithDescription(Locale _locale, string[] _keywords, bool _isAlreadyAssigned, string _sortColumn, string _sortOrder, bool _mergeGroupsToOneColumn)
        {
            // The mandator comes from the current user's role. The merge flag is passed in two
            // positions, and owner class and group are both null.
            Mandator _mandator = userContextManager.CurrentUser.currentRole.mandator;

            return customAttributeTemplateDAO.SearchCustomAttributeTemplatesWithDescriptionsByFilter(
                _locale, 
                null, 
                null, 
                _mergeGroupsToOneColumn, 
                _mandator, 
                _keywords, 
                _isAlreadyAssigned, 
                null, // group id
                false, // only return group customer attribute templates
                _mergeGroupsToOneColumn,
                true, 
                false,
                _sortColumn, 
                _sortOrder,
                null);
        }

        /// <summary>
        /// Defaults _mergeGroupsToOneColumn to false.
        /// </summary>
        public DataTable SearchCustomAttributeTemplatesWithDescriptionForSpecificOwnerClass(Locale _locale, string[] _keywords, bool _isAlreadyAssigned, string _ownerClass, string _sortColumn, string _sortOrder)
        {
            return SearchCustomAttributeTemplatesWithDescriptionForSpecificOwnerClass(_locale, _keywords, _isAlreadyAssigned, _ownerClass,  _sortColumn, _sortOrder, false);
        }
        /// <summary>
        /// Same query as the all-templates search, except that the owner class is passed as the
        /// second argument.
        /// </summary>
        public DataTable SearchCustomAttributeTemplatesWithDescriptionForSpecificOwnerClass(Locale _locale, string[] _keywords, bool _isAlreadyAssigned, string _ownerClass, string _sortColumn, string _sortOrder, bool _mergeGroupsToOneColumn)
        {
            Mandator _mandator = userContextManager.CurrentUser.currentRole.mandator;

            return customAttributeTemplateDAO.SearchCustomAttributeTemplatesWithDescriptionsByFilter(
                _locale,
                _ownerClass,
                null, 
                _mergeGroupsToOneColumn,
                _mandator, 
                _keywords,
                _isAlreadyAssigned, 
                null, // group id
                false, // only return group customer attribute templates
                _mergeGroupsToOneColumn,
                true,
                false,
                _sortColumn, 
                _sortOrder,
                null);
        }

        /// <summary>
        /// Loads the custom attribute templates for specific group with description.
        /// </summary>
        /// <param name="_locale"></param>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortOrder"></param>
        /// <returns></returns>
        public DataTable SearchCustomAttributeTemplatesWithDescriptionForSpecificGroup(Locale _locale, CustomAttributeGroup _customAttributeGroup, string _sortColumn, string _sortOrder)
        {
            // Restricts by group object rather than by keywords. Both merge positions are fixed at
            // false.
            Mandator _mandator = userContextManager.CurrentUser.currentRole.mandator;

            return customAttributeTemplateDAO.SearchCustomAttributeTemplatesWithDescriptionsByFilter(
                    _locale,
                    null, // ownerclass
                    _customAttributeGroup,
                    false,
                    _mandator, 
                    null, // keywords
                    false, // is already assigned
                    null, // group id
                    false, // only return group customer attribute templates
                    false,
                    true,
                    false,
                    _sortColumn,
                    _sortOrder,
                    null);
        }

        /// <summary>
        /// Search custom attribute templates in responsibility of an administrator with description.
        /// </summary>
        /// <param name="_locale"></param>
        /// <param name="_keywords"></param>
        /// <param name="_isAlreadyAssigned"></param>
        /// <param name="_customAttributeGroupId"></param>
        /// <param name="_ownerClass"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortOrder"></param>
        /// <returns></returns>
        public DataTable SearchCustomAttributeTemplatesWithDescriptionForAdministrateCustomAttributeTemplateAssignment(Locale _locale, string[] _keywords, bool _isAlreadyAssigned, string _customAttributeGroupId, string _ownerClass, string _sortColumn, string _sortOrder)
        {
            // Defaults _mergeGroupsToOneColumn to false.
            return SearchCustomAttributeTemplatesWithDescriptionForAdministrateCustomAttributeTemplateAssignment(_locale, _keywords, _isAlreadyAssigned, _customAttributeGroupId, _ownerClass, _sortColumn, _sortOrder, false);
        }
        public DataTable SearchCustomAttributeTemplatesWithDescriptionForAdministrateCustomAttributeTemplateAssignment(Locale _locale, string[] _keywords, bool _isAlreadyAssigned, string _customAttributeGroupId, string _ownerClass, string _sortColumn, string _sortOrder, bool _mergeGroupsToOneColumn)
        {
            // Passes both the owner class and the group id string. No group object is given.
            Mandator _mandator = userContextManager.CurrentUser.currentRole.mandator;

            return customAttributeTemplateDAO.SearchCustomAttributeTemplatesWithDescriptionsByFilter(
                    _locale,
                    _ownerClass,
                    null,
                    _mergeGroupsToOneColumn,
                    _mandator, 
                    _keywords, 
                    _isAlreadyAssigned, 
                    _customAttributeGroupId, 
                    false, // only return group customer attribute templates
                    _mergeGroupsToOneColumn,
                    true,
                    false,
                    _sortColumn, 
                    _sortOrder,
                    null);
        }

        /// <summary>
        /// Sorts the custom attribute templates by display order.
        /// </summary>
        /// <param name="_dictionary">The _dictionary.</param>
        /// <returns></returns>
        public Dictionary<long, int> SortCustomAttributeTemplatesByDisplayOrder(Dictionary<long, int> _dictionary)
        {
            // Takes template id -> display order and returns template id -> position starting at
            // 1, ordered by display order and then by id. For example, {10:2, 4:1, 7:2} becomes
            // {4:1, 7:2, 10:3}. The caller's dictionary serves as a scratch buffer and is empty on
            // return.
            List<KeyValuePair<long, int>> sortTypeDictionaryKeys, sortTypeDictionaryValues;
            Dictionary<long, int> resultDictionary = new Dictionary<long, int>();
            // The next position to hand out. It advances only on a successful insert, so positions
            // stay consecutive.
            int helpCounter = 1;

            //start the sorting
            sortTypeDictionaryValues = CompareDictionaryValues(_dictionary);
            // Emptied so it can collect one tie group at a time.
            _dictionary.Clear();

            for (int i = 0; i < sortTypeDictionaryValues.Count; i++)
            {
                try
                {
                    // The buffer was just cleared, so this adds the current entry as the first
                    // member of its tie group.
                    _dictionary.Add(sortTypeDictionaryValues[i].Key, sortTypeDictionaryValues[i].Value);
                }
                catch (Exception) { }

                //if the displayOrder is the same in more than one column we have to sort by the column id
                for (int j = i + 1; j < sortTypeDictionaryValues.Count; j++)
                {
                    KeyValuePair<long, int> first = sortTypeDictionaryValues[i];
                    // Collects every later entry with the same display order. With the example, i
                    // = 1 picks up id 10 and then id 7.
                    if (first.Value == sortTypeDictionaryValues[j].Value)
                    {
                        try
                        {
                            _dictionary.Add(sortTypeDictionaryValues[j].Key, sortTypeDictionaryValues[j].Value);
                        }
                        catch (Exception) { }
                    }
                }

                // The tie group is re-ordered by ascending id, so the unstable value sort does not
                // decide the order among equal display orders.
                sortTypeDictionaryKeys = CompareDictionaryKeys(_dictionary);
                // Cleared so the next outer iteration starts a new group.
                _dictionary.Clear();

                for (int j = 0; j < sortTypeDictionaryKeys.Count; j++)
                {
                    try
                    {
                        // An id already placed by an earlier tie group makes Add throw. The catch
                        // skips it without advancing helpCounter. In the example, i = 2 re-adds id
                        // 7 and is skipped.
                        resultDictionary.Add(Convert.ToInt32(sortTypeDictionaryKeys[j].Key), helpCounter);
                        helpCounter++;
                    }
                    catch (Exception) { }
                }
            }

            return resultDictionary;
        }

        /// <summary>
        /// Copies the pairs into a list sorted by ascending display order. List.Sort is not stable,
        /// but the tie order is fixed later by the key sort.
        /// </summary>
        private List<KeyValuePair<long, int>> CompareDictionaryValues(Dictionary<long, int> _dictionary)
        {
            List<KeyValuePair<long, int>> kvpList = new List<KeyValuePair<long, int>>();

            kvpList.AddRange(_dictionary);
            kvpList.Sort(delegate(KeyValuePair<long, int> _kvp1, KeyValuePair<long, int> _kvp2)
            {
                return Comparer<int>.Default.Compare(_kvp1.Value, _kvp2.Value);
            });

            return kvpList;
        }

        /// <summary>
        /// Copies the pairs into a list sorted by ascending template id.
        /// </summary>
        private List<KeyValuePair<long, int>> CompareDictionaryKeys(Dictionary<long, int> _dictionary)
        {
            List<KeyValuePair<long, int>> kvpList = new List<KeyValuePair<long, int>>();

            kvpList.AddRange(_dictionary);
            kvpList.Sort(delegate(KeyValuePair<long, int> _kvp1, KeyValuePair<long, int> _kvp2)
            {
                return Comparer<long>.Default.Compare(_kvp1.Key, _kvp2.Key);
            });

            return kvpList;
        }

        #endregion
    }
}

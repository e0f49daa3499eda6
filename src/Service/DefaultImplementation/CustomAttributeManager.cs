/*
 * Builds, merges and stores the custom attributes that belong to a custom attribute header. To
 * build a list, it takes the header's group, or a default group found by owner class, by category
 * or by the current user's mandator. It then creates one attribute per template linked to that
 * group, using the template's default value and the link's display order and mandatory flag.
 * Values from the header's in-memory attributes and from stored attributes are laid over that
 * list. Saving writes history entries for new or changed values and stores an unsaved header
 * first; SetCustomAttributes then deletes stored attributes that are no longer listed.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;

using log4net;
using Spring.Context.Support;
using Spring.Transaction;
using Spring.Transaction.Interceptor;
using Spring.Data;

using CalsaVel.Support;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
  /// <summary>
	/// Default implementation of ICustomAttributeManager
	/// </summary>
	public class CustomAttributeManager : ICustomAttributeManager
	{
    #region protected members
    protected static ILog log = LogManager.GetLogger(typeof(CustomAttributeManager));

    protected ICustomAttributeDAO customAttributeDAO;
    /// <summary>
    /// Spring setter injection needs assembler dao object to communicate with data layer
    /// </summary>
    public ICustomAttributeDAO CustomAttributeDAO
    {
      set
      {
        this.customAttributeDAO = value;
      }
    }

    protected ICustomAttributeHeaderDAO customAttributeHeaderDAO;
    /// <summary>
    /// Spring setter injection needs assembler dao object to communicate with data layer
    /// </summary>
    public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
    {
      set
      {
        this.customAttributeHeaderDAO = value;
      }
    }

    /// <summary>
    /// The attribute-building path needs both managers: the template manager loads a group's
    /// templates, and the relation manager loads the group-template link rows.
    /// </summary>
    public ICustomAttributeGroupAndCustomAttributeTemplateRelationManager CustomAttributeGroupAndCustomAttributeTemplateRelationManager { protected get; set; }
    public ICustomAttributeTemplateManager CustomAttributeTemplateManager { protected get; set; }
    #endregion

    /// <summary>
    /// Used only in SaveCustomAttributes, and there only when the related object id is not zero.
    /// </summary>
    public ICustomAttributeHistoryManager CustomAttributeHistoryManager { protected get; set; }

    /// <summary>
    /// <see cref="ICustomAttributeManager.GetCustomAttributesByCustomAttributeHeader"/>
    /// </summary>
    public virtual List<CustomAttribute> GetCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader)
    {
      return customAttributeDAO.LoadCustomAttributesByCustomAttributeHeader(_customAttributeHeader);
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.GetCustomAttributesByCustomAttributeHeaderId"/>
    /// </summary>
    public IList GetCustomAttributesByCustomAttributeHeaderId(long _id)
    {
      return customAttributeDAO.LoadCustomAttributesByCustomAttributeHeaderId(_id);
    }

    /// <summary>
    /// The group manager supplies default groups when no header exists. The user context supplies
    /// the mandator when neither a header nor a category is given.
    /// </summary>
    public ICustomAttributeGroupManager CustomAttributeGroupManager { protected get; set; }
    public IUserContextManager UserContextManager { protected get; set; }

    /// <summary>
    /// <see cref="ICustomAttributeManager.LoadAndAdaptCustomAttributes"/>
    /// </summary>
    public KeyValuePair<CustomAttributeHeader, List<CustomAttribute>> LoadAndAdaptCustomAttributes(CustomAttributeHeader _attributeHeader, SupportCategory _category, string _customAttributeOwner)
    {
      // A null header is replaced by a new one with a default group, or stays null if no default
      // exists. In that case the returned pair holds null and an empty list.
      CustomAttributeHeader fromGroup = EnsureCustomAttributeHeader(_attributeHeader, _category, _customAttributeOwner);

      List<CustomAttribute> cas = LoadCustomAttributesForHeaderAndGroup(fromGroup);
      return new KeyValuePair<CustomAttributeHeader, List<CustomAttribute>>(fromGroup, cas);
    }

    private List<CustomAttribute> LoadCustomAttributesForHeaderAndGroup(CustomAttributeHeader _attributeHeader)
    {
      // For a persistent header, stored attributes are loaded so their ids and values can be
      // merged into the freshly built list. Otherwise the merge runs against an empty list, and
      // the result is the template defaults overlaid with the header's in-memory values.
      if (_attributeHeader != null)
      { //DB persistent object!
        List<CustomAttribute> existingCas = new List<CustomAttribute>();
        if (_attributeHeader.isPersistent())
        {
          //Existing local attriputes value an dhidden have to survive
          existingCas = GetCustomAttributesByCustomAttributeHeader(_attributeHeader);
        }
        List<CustomAttribute> newCas = CreateCustomAttributesByCustomAttributeHeader(_attributeHeader);
        // Stored values are applied after the header's in-memory values, so a stored value that
        // AdjustCustomAttributes keeps overrides the in-memory value for the same template.
        AdjustCustomAttributes(newCas, existingCas);
        return newCas;
      }
      else
      {
        return new List<CustomAttribute>(); ;
      }
    }

    private CustomAttributeHeader EnsureCustomAttributeHeader(CustomAttributeHeader _attributeHeader, SupportCategory _category, string _customAttributeOwner)
    {
      // Only a missing header is built here. A header that is passed in is returned as it is, even
      // if its group is null.
      if (_attributeHeader == null)
      {
        try
        {
          _attributeHeader = new CustomAttributeHeader();
          // Without a category, the default group is looked up by owner class and the current
          // user's mandator. With a category, the lookup uses owner class or category, and no
          // mandator is passed from here.
          if (_category == null)
          {
            _attributeHeader.CustomAttributeGroup = CustomAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass(_customAttributeOwner, UserContextManager.CurrentUser.currentRole.mandator);
          }
          else
          {
            _attributeHeader.CustomAttributeGroup = CustomAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClassOrCategory(_customAttributeOwner, _category);
          }
        }
        catch (Spring.Dao.EmptyResultDataAccessException)
        {
          // An empty lookup result means no default group exists. Returning null makes the caller
          // produce an empty attribute list instead of failing.
          _attributeHeader = null;
        }
      }
      return _attributeHeader;
    }

    /// <summary>
    /// Merges stored attributes, in place, into a freshly built list, matching them by template.
    /// Every match takes the stored id, and the stored value is copied only when it is kept. An
    /// unmatched stored attribute is appended only when its value is kept; otherwise it is left out
    /// of the list, so passing the list to SetCustomAttributes later deletes it.
    /// </summary>
    private void AdjustCustomAttributes(List<CustomAttribute> _targetAttributes, List<CustomAttribute> _existingAttributes)
    {
      foreach (CustomAttribute existingCa in _existingAttributes)
      {
        CustomAttribute attribute = existingCa;
        CustomAttribute newCa = _targetAttributes.Find(_attr => _attr.CustomAttributeTemplate.Equals(attribute.CustomAttributeTemplate));
        bool isCheckBox = existingCa.CustomAttributeTemplate.uiElement.Equals("CheckBox");
        string existingValue = existingCa.Value;
        // A value is kept when it is non-empty and, for a CheckBox template, equal to
        // bool.TrueString. Example: a text value "abc" is kept. A checkbox value "False" is not
        // kept, so the matching new attribute keeps the template default, and an unmatched one is
        // dropped.
        bool keepValue = !string.IsNullOrEmpty(existingValue) && (!isCheckBox || (isCheckBox && existingValue.Equals(bool.TrueString)));
        if (newCa != null)
        { //provide id for update later on and reassign value
          newCa.Id = existingCa.Id;
          if (keepValue)
          {
            newCa.Value = existingValue;
          }
        }
        else if (keepValue)
        { //add existing ca for later on saved
          _targetAttributes.Add(existingCa);
        }
      }
    }

    /// <summary>
    /// Starts from the group's templates with their default values, then copies each in-memory
    /// attribute's value onto the built attribute with the same template. In-memory attributes
    /// whose template is not in the group are left out. A header whose group is null yields an
    /// empty list.
    /// </summary>
    public List<CustomAttribute> CreateCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader)
    {
      List<CustomAttribute> cas = CreateCustomAttributesByCustomAttributeGroupAndHeader(_customAttributeHeader.CustomAttributeGroup, _customAttributeHeader);
      if (_customAttributeHeader.CustomAttributes != null)
      {
        foreach (CustomAttribute sourceAttribute in _customAttributeHeader.CustomAttributes)
        {
          CustomAttribute targetAttribute = cas.Find(_attr => _attr.CustomAttributeTemplate.Equals(sourceAttribute.CustomAttributeTemplate));
          if (targetAttribute != null)
          {
            targetAttribute.Value = sourceAttribute.Value;
          }
        }
      }
      return cas;
    }

    /// <summary>
    /// Loads all custom template based on custom attribute group.
    /// For each custom attribute template we create a custom attribute with 
    /// the default value of the custom attribute template.
    /// </summary>
    /// <param name="_customAttributeGroup">Selected custom attribute group</param>
    /// <returns>List of Custom Attributes</returns>
    public virtual List<CustomAttribute> CreateCustomAttributesByCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup)
    {
      return CreateCustomAttributesByCustomAttributeGroupAndHeader(_customAttributeGroup, null);
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.CreateCustomAttributesByDefaultCustomAttributeGroup"/>
    /// </summary>
    public IList CreateCustomAttributesByDefaultCustomAttributeGroup(string _ownerClass, Mandator _mandator)
    {
      // If no default group is found and the group is null, the builder returns an empty list.
      CustomAttributeGroup g = this.CustomAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass(_ownerClass, _mandator);
      IList attributes = CreateCustomAttributesByCustomAttributeGroup(g);
      return attributes;
    }

    /// <summary>
    /// Attributes are built in the order of the link rows, not of the template list. Example: link
    /// rows for templates 7 and then 3, with both templates loaded, give two attributes in the
    /// order 7, 3. Each takes its row's displayOrder and isMandatory and its template's
    /// defaultValue.
    /// </summary>
    private List<CustomAttribute> CreateCustomAttributesByCustomAttributeGroupAndHeader(CustomAttributeGroup _customAttributeGroup, CustomAttributeHeader _customAttributeHeader)
    {
      if (_customAttributeGroup == null)
      { //Any filter result for CustomAttributeGroup
        return new List<CustomAttribute>();
      }

      IList tmps = CustomAttributeTemplateManager.GetCustomAttributeTemplatesByCustomAttributeGroup(_customAttributeGroup);
      //Create dictionary to avoid nested iterations which results in O(n2)
      Dictionary<long,CustomAttributeTemplate> tmpDict = new Dictionary<long, CustomAttributeTemplate>();
      foreach (CustomAttributeTemplate tmp in tmps){
        tmpDict.Add(tmp.Id,tmp);
      }

      //Load aggregates of group and templates -> _customAttributeTemplateID...
      DataTable aggregates = CustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup(_customAttributeGroup);
      
      List<CustomAttribute> result = new List<CustomAttribute>();
      foreach (DataRow row in aggregates.Rows)
      {
        long tmpId = Convert.ToInt64(row["tbCustomAttributeTemplate_ID"]);
        // A link row whose template is not among the group's loaded templates is logged and
        // skipped, so the result can hold fewer attributes than there are link rows.
        if (tmpDict.ContainsKey(tmpId)){
          CustomAttributeTemplate tmp = tmpDict[tmpId];
          CustomAttribute ca = new CustomAttribute();
          // Null when called through CreateCustomAttributesByCustomAttributeGroup.
          ca.CustomAttributeHeader = _customAttributeHeader;
          ca.CustomAttributeTemplate = tmp;
          ca.Value = tmp.defaultValue;
          ca.displayOrder = Convert.ToInt32(row["displayOrder"]);
          ca.isMandatory = Convert.ToBoolean(row["isMandatory"]);
          result.Add(ca);
        }
        else {
          log.ErrorFormat("CustomAttributeTemplate {0} is not loaded for Group {1}. Ensure Template has same mandator and ownerClass as group." ,tmpId,_customAttributeGroup.Id);
        }
      }
      return result;
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.CreateCustomAttributesByCustomAttributeTemplate"/>
    /// </summary>
    public IList CreateCustomAttributesByCustomAttributeTemplate(IList _customAttributeTemplates)
    {
      // Returns an ArrayList with one new attribute per template, in input order. An empty input
      // gives an empty list.
      IList cas = new ArrayList();
      for (int i = 0; i < _customAttributeTemplates.Count; ++i)
      {
        CustomAttributeTemplate template = (CustomAttributeTemplate)_customAttributeTemplates[i];
        cas.Add(CreateCustomAttributeByCustomAttributeTemplate(template));
      }
      return cas;
    }

    /// <summary>
    /// Returns new Customattribue from template...
    /// </summary>
    public CustomAttribute CreateCustomAttributeByCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate)
    {
      // Unlike the group-based builder, this takes the mandatory flag and display order from the
      // template itself and sets no header.
      CustomAttribute ca = new CustomAttribute();
      ca.CustomAttributeTemplate = _customAttributeTemplate;
      ca.Value = _customAttributeTemplate.defaultValue;
      ca.isMandatory = _customAttributeTemplate.isMandatory;
      ca.displayOrder = _customAttributeTemplate.displayOrder;
      return ca;
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.ChangeCustomAttributeGroup"/>
    /// </summary>
    public List<CustomAttribute> ChangeCustomAttributeGroup(CustomAttributeHeader _header, CustomAttributeGroup _newGroup, List<CustomAttribute> _oldCaList)
    {
      // Changes the caller's header, which still points to the new group after this call returns.
      _header.CustomAttributeGroup = _newGroup;
      List<CustomAttribute> newCaList = CreateCustomAttributesByCustomAttributeHeader(_header);
      //reassign values of old Customattributes to new one
      AdjustCustomAttributes(newCaList, _oldCaList);
      return newCaList;
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.SetCustomAttributes"/>
    /// </summary>
    [Transaction(TransactionPropagation.Required)]
    public void SetCustomAttributes(CustomAttributeHeader _customAttributeHeader, IList _customAttributes, long _relatedObjectId, string _customAttributeOwnerClass)
    {
      // Every check runs before anything is saved, so one attribute of a different owner class
      // aborts the whole call.
      if (!_customAttributeHeader.isPersistent())
      {
        throw new ArgumentException("_customAttributeHeader must be persistent cause _customAttributes must save relation to header");
      }

      foreach (CustomAttribute ca in _customAttributes)
      {
        if (!ca.CustomAttributeTemplate.ownerClass.Equals(_customAttributeOwnerClass))
        {
          throw new UnknownCustomAttributeException();
        }
        ca.CustomAttributeHeader = _customAttributeHeader;
      }
        
        //delete all CustomAttributes which are not longer in here
        IList existingCustomAttributes = LoadCustomAttributesByCustomAttributeHeader(_customAttributeHeader);
        SaveCustomAttributes(_customAttributes, _relatedObjectId);

        foreach (CustomAttribute attribute in _customAttributes)
        {
          // Matching uses CustomAttribute.Equals. The break stops the inner loop right after
          // Remove, because enumerating a standard .NET list after it has changed throws
          // InvalidOperationException.
          foreach (CustomAttribute QA in existingCustomAttributes)
          {
            if (QA.Equals(attribute))
            {
              existingCustomAttributes.Remove(QA);
              break;
            }
          }
        }

      customAttributeDAO.DeleteCustomAttributes(existingCustomAttributes);
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.SaveCustomAttributes"/>
    /// </summary>
    [Transaction(TransactionPropagation.Required)]
    public virtual void SaveCustomAttributes(IList _customAttributes, long _relatedObjectId)
    {
      // Holds the stored copy of each persistent attribute in the list, keyed by id. Each copy
      // costs one DAO call, and all are fetched before any save, so the comparisons below see the
      // old values.
      Dictionary<long,CustomAttribute> existingCustomAttributes = LoadCustomAttributesInCollection(_customAttributes);

      if (_customAttributes != null)
      {
        for (int i = 0; i < _customAttributes.Count; ++i)
        {
          CustomAttribute customAttribute = (CustomAttribute)_customAttributes[i];
          CustomAttribute existing=null;
          if (customAttribute.isPersistent() && existingCustomAttributes.ContainsKey(customAttribute.Id))
          {
            existing = existingCustomAttributes[customAttribute.Id];
          }
          // A history entry is written for a new, non-persistent attribute, or for one whose value
          // differs from the stored copy; the values are strings and are compared by content.
          // Example: stored "A", incoming "B" and related object 42 give one entry. A related
          // object id of 0 writes no entry.
          if (existing == null || customAttribute.Value != existing.Value)
          {
            if (!_relatedObjectId.Equals(0L))
            {
              this.CustomAttributeHistoryManager.CreateHistoryEntryOnCustomAttributeChanged(customAttribute, _relatedObjectId);
            }
          }
          // An unsaved header is stored before its attribute so that the attribute can be saved
          // with a reference to it.
          if (!customAttribute.CustomAttributeHeader.isPersistent())
          {
            customAttributeHeaderDAO.SaveCustomAttributeHeader(customAttribute.CustomAttributeHeader);
          }
          customAttributeDAO.SaveCustomAttribute(customAttribute);
        }
      }
    }

    /// <summary>
    /// Loads all attributes in list
    /// </summary>
    /// <param name="_attributes">List of CustomAttributes</param>
    private Dictionary<long,CustomAttribute> LoadCustomAttributesInCollection(IList _attributes)
    {
      // Two persistent attributes with the same id make Add throw ArgumentException.
      // Non-persistent attributes are skipped.
      Dictionary<long, CustomAttribute> cas = new Dictionary<long, CustomAttribute>();
      foreach (CustomAttribute sourceAttribute in _attributes)
      {
        if (sourceAttribute.isPersistent())
        {
          cas.Add(sourceAttribute.Id, customAttributeDAO.LoadCustomAttributeById(sourceAttribute.Id));
        }
      }
      return cas;
    }

    /// <summary>
    /// Deletes custom attribute header and all related custom attributes
    /// </summary>
    /// <param name="_customAttributeHeader">Header attribute to delete</param>
    public void DeleteCustomAttributesAndHeader(CustomAttributeHeader _customAttributeHeader)
    {
      IList QA_HEADER_IDS = new ArrayList();
      // The header DAO takes a list of ids, so the single id is wrapped in one.
      QA_HEADER_IDS.Add(_customAttributeHeader.Id);
      customAttributeHeaderDAO.DeleteCustomAttributeHeaders(QA_HEADER_IDS);
    }

    /// <summary>
    /// Deletes custom attributes
    /// </summary>
    /// <param name="_customAttributes">List of CustomAttributes</param>
    public void DeleteCustomAttributes(IList _customAttributes)
    {
      customAttributeDAO.DeleteCustomAttributes(_customAttributes);
    }

    /// <summary>
    /// Returns all custom attributes related to given custom attribute header ids
    /// </summary>
    /// <param name="_customAttributeHeader_IDs">List of custom attribute header ids</param>
    /// <returns>DataTable with search result</returns>
    public DataTable SearchCustomAttributesByCustomAttributeHeaderIDs(IList _customAttributeHeader_IDs)
    {
      return customAttributeDAO.LoadCustomAttributesByCustomAttributeHeaderIDs(_customAttributeHeader_IDs);
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.SearchCustomAttributes(IList, string, Mandator, bool, bool)"/>
    /// </summary>
    public DataTable SearchCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden, bool _visibleInPool)
    {
      return customAttributeDAO.LoadCustomAttributes(_customAttributeHeaderIDs, _ownerClass, _mandator, _includeHidden, _visibleInPool);
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.SearchCustomAttributes(IList , string , Mandator, bool)"/>
    /// </summary>
    public DataTable SearchCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden)
    {
      return customAttributeDAO.LoadCustomAttributes(_customAttributeHeaderIDs, _ownerClass, _mandator, _includeHidden);
    }

    /// <summary>
    /// Returns custom attributes for one specific custom attribute header
    /// </summary>
    /// <param name="_header">Custom attribute header</param>
    /// <returns>List of CustomAttributes</returns>
    public IList LoadCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _header)
    {
      return customAttributeDAO.LoadCustomAttributesByCustomAttributeHeader(_header);
    }

    /// <summary>
    /// Returns all configuration item custom attributes related to given support cases
    /// </summary>
    /// <param name="_caseIDs">List of Support cases ids</param>
    /// <returns>DataTable with search result</returns>
    public DataTable SearchSupportCaseConfigurationItemCustomAttributesByCaseIDs(IList _caseIDs)
    {
      return customAttributeDAO.LoadSupportCaseConfigurationItemCustomAttributesByCaseIDs(_caseIDs);
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.SearchCustomAttributeValuesBySearchParams"/>
    /// </summary>
    public DataTable SearchCustomAttributeValuesBySearchParams(IList _filterParams)
    {
      return customAttributeDAO.LoadCustomAttributeValuesBySearchParams(_filterParams);
    }

    /// <summary>
    /// <see cref="ICustomAttributeManager.GetConfigurationItemCustomAttributeByTemplateAndID"/>
    /// </summary>
    public CustomAttribute GetConfigurationItemCustomAttributeByTemplateAndID(long _ciID, string _boCustomAttributeTemplateID)
    {
      return customAttributeDAO.LoadConfigurationItemCustomAttributeByTemplateAndID(_ciID, _boCustomAttributeTemplateID);

    }

 }
}

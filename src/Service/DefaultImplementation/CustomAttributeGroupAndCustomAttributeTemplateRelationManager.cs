/*
 * Provides a thin service layer over a relation DAO that records which custom attribute templates
 * belong to which custom attribute group. Each pairing also carries a mandatory flag and a display
 * order. Nearly every method passes its arguments unchanged to the injected DAO, so the DAO must
 * be set before any call. The two queries by template also read the mandator from the current
 * user's role and pass it on. One method computes its own result: it reads a group's relation rows
 * and checks that their display orders run 1, 2, 3 and onward in row order.
 */
using Spring.Transaction.Interceptor;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using System.Data;

namespace CalsaVel.Service.DefaultImplementation
{
  public class CustomAttributeGroupAndCustomAttributeTemplateRelationManager : ICustomAttributeGroupAndCustomAttributeTemplateRelationManager
  {
    /// <summary>
    /// Spring setter Injection
    /// </summary>
    private ICustomAttributeGroupAndCustomAttributeTemplateRelationDAO customAttributeGroupAndCustomAttributeTemplateRelationDAO;
    public ICustomAttributeGroupAndCustomAttributeTemplateRelationDAO CustomAttributeGroupAndCustomAttributeTemplateRelationDAO
    {
      set
      {
        this.customAttributeGroupAndCustomAttributeTemplateRelationDAO = value;
      }
    }

    /// <summary>
    /// Only the two queries that filter by template need this. For them, the chain
    /// CurrentUser.currentRole.mandator must be non-null, or those calls throw.
    /// </summary>
    private IUserContextManager userContextManager;
    public IUserContextManager UserContextManager
    {
      get { return userContextManager; }
      set { userContextManager = value; }
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup"/>
    /// </summary>
    public DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup)
    {
      // The returned rows carry at least the columns tbCustomAttributeTemplate_ID, displayOrder
      // and isMandatory, because CustomAttributeManager and
      // IsDisplayOrderOfCustomAttributeGroupCorrect read them by name. No mandator is passed here,
      // unlike the template-based queries below.
      return customAttributeGroupAndCustomAttributeTemplateRelationDAO.GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup(_customAttributeGroup);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetCustomAttributeGroupAndCustomAttributeTemplateRelationProperties"/>
    /// </summary>
    public void GetCustomAttributeGroupAndCustomAttributeTemplateRelationProperties(CustomAttributeGroup _customAttributeGroup,CustomAttributeTemplate _customAttributeTemplate, out bool _isMandatory, out int _displayOrder)
    {
      // The DAO call fills both out values, because C# requires the callee to assign every out
      // parameter before it returns normally.
      customAttributeGroupAndCustomAttributeTemplateRelationDAO.LoadCustomAttributeGroupAndCustomAttributeTemplateRelationProperties(_customAttributeGroup, _customAttributeTemplate, out _isMandatory, out _displayOrder);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeTemplateRelationParameter)"/>
    /// </summary>
    public void AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeTemplateRelationParameter _customAttributeTemplateRelation)
    {
      // Unpacks the parameter object into the four-argument overload, so both add paths end in the
      // same DAO insert. A null parameter throws here, before the DAO is reached.
      AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(_customAttributeTemplateRelation.CustomAttributeGroup, _customAttributeTemplateRelation.CustomAttributeTemplate, _customAttributeTemplateRelation.IsMandatory, _customAttributeTemplateRelation.DisplayOrder);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup, CustomAttributeTemplate, bool, int)"/>
    /// </summary>
    public void AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate, bool _isMandatory, int _displayOrder)
    {
      // The flag and the order are passed on as given, without any check that the display order is
      // free or fits the group's sequence. IsDisplayOrderOfCustomAttributeGroupCorrect can verify
      // the sequence afterwards.
      customAttributeGroupAndCustomAttributeTemplateRelationDAO.InsertCustomAttributeGroupAndCustomAttributeTemplateAssignment(_customAttributeGroup, _customAttributeTemplate, _isMandatory, _displayOrder);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.DeleteCustomAttributeGroupAndCustomAttributeTemplateAssignment"/>
    /// </summary>
    public void DeleteCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
    {
      // Removes one group-template pairing. The next two methods remove every pairing of a whole
      // group or of a whole template.
      customAttributeGroupAndCustomAttributeTemplateRelationDAO.DeleteCustomAttributeGroupAndCustomAttributeTemplateAssignment(_customAttributeGroup, _customAttributeTemplate);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.DeleteCustomAttributeGroupRelations"/>
    /// </summary>
    public void DeleteCustomAttributeGroupRelations(CustomAttributeGroup _customAttributeGroup)
    {
      customAttributeGroupAndCustomAttributeTemplateRelationDAO.DeleteCustomAttributeGroupRelations(_customAttributeGroup);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.DeleteCustomAttributeTemplateRelations"/>
    /// </summary>
    public void DeleteCustomAttributeTemplateRelations(CustomAttributeTemplate _customAttributeTemplate)
    {
      customAttributeGroupAndCustomAttributeTemplateRelationDAO.DeleteCustomAttributeTemplateRelations(_customAttributeTemplate);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeTemplate"/>
    /// </summary>
    public System.Data.DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate)
    {
      // The mandator comes from the current user's active role, so the same template can yield
      // different rows for users working under different mandators.
      Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;

      return customAttributeGroupAndCustomAttributeTemplateRelationDAO.GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeTemplate(_customAttributeTemplate, mandator);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetCustomAttributeGroupAndCustomAttributeTemplateAssignment"/>
    /// </summary>
    public System.Data.DataTable GetCustomAttributeGroupAndCustomAttributeTemplateAssignment(CalsaVel.Domain.CustomAttributeTemplate _customAttributeTemplate) 
    {
      // Reads the same backing field as the direct field access above, this time through the
      // public property.
      Mandator mandator = this.UserContextManager.CurrentUser.currentRole.mandator;

      return customAttributeGroupAndCustomAttributeTemplateRelationDAO.GetCustomAttributeGroupAndCustomAttributeTemplateAssignment(_customAttributeTemplate, mandator);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.SaveDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment"/>
    /// </summary>
    public void SaveDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(int _displayOrder, CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
    {
      // Here the display order comes first in the argument list, while the getter below takes only
      // the group and the template.
      customAttributeGroupAndCustomAttributeTemplateRelationDAO.SaveDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(_displayOrder, _customAttributeGroup, _customAttributeTemplate);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment"/>
    /// </summary>
    public int GetDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
    {
      return customAttributeGroupAndCustomAttributeTemplateRelationDAO.GetDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(_customAttributeGroup, _customAttributeTemplate);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.IsDisplayOrderOfCustomAttributeGroupCorrect"/>
    /// </summary>
    public bool IsDisplayOrderOfCustomAttributeGroupCorrect(CustomAttributeGroup _customAttributeGroup)
    {
      // Rows are compared in the order the DAO returns them, so a correct group passes only if
      // that order matches ascending display order.
      DataTable groupTable = customAttributeGroupAndCustomAttributeTemplateRelationDAO.GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup(_customAttributeGroup);
      int numberDataRows = 0;
      // Example: orders 1, 2, 3 give true. Orders 1, 3, 4 stop at the second row with false, and
      // so do 1, 1, 2. An empty group never enters the loop and gives true.
      foreach (DataRow dataRow in groupTable.Rows)
      {
        // assume that every listed custom attribute template has got another display order
        numberDataRows++;
        // The unboxing cast requires the column to hold a boxed int. A long, decimal or DBNull
        // value throws InvalidCastException here instead of returning false.
        int displayOrder = (int)dataRow["displayOrder"];
        if (numberDataRows != displayOrder)
        {
          return false; 
        }
      }
      return true;
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetCustomAttributeTemplateByGroupAndDisplayOrder"/>
    /// </summary>
    public DataTable GetCustomAttributeTemplateByGroupAndDisplayOrder(CustomAttributeGroup _customAttributeGroup, int _displayOrder)
    {
      return customAttributeGroupAndCustomAttributeTemplateRelationDAO.GetCustomAttributeTemplateByGroupAndDisplayOrder(_customAttributeGroup, _displayOrder);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.GetIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment"/>
    /// </summary>
    public bool GetIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
    {
      return customAttributeGroupAndCustomAttributeTemplateRelationDAO.GetIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(_customAttributeGroup, _customAttributeTemplate);
    }

    /// <summary>
    /// <see cref="ICustomAttributeGroupAndCustomAttributeTemplateRelationManager.SaveIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment"/>
    /// </summary>
    public void SaveIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(bool _isMandatory, CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
    {
      // Writes the single mandatory flag of one pairing, with the flag first, matching the
      // argument order of the display-order setter.
      customAttributeGroupAndCustomAttributeTemplateRelationDAO.SaveIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(_isMandatory, _customAttributeGroup, _customAttributeTemplate);
    }
  }
}

using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
    /// <summary>
    /// Provides methods to get and set data in the tb_CustomAttributeGroupAndCustomAttributeTemplateRelation table.
    /// </summary>
    public interface ICustomAttributeGroupAndCustomAttributeTemplateRelationDAO
    {
        /// <summary>
        /// Inserts a new CustomAttributeGroup and CustomAttributeTemplate relation into the tb_CustomAttributeGroupAndCustomAttributeTemplateRelation.
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_customAttributeTemplate"></param>
        void InsertCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate, bool _isMandatory, int _displayOrder);

        /// <summary>
        /// Deletes the CustomAttributeGroup and CustomAttributeTemplate relationship from the database. This is used if a user unselect a CustomAttributeTemplate
        /// for a CustomAttributeGroup in the manage custom attribute groups page.
        /// </summary>
        void DeleteCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Deletes all custom attribute template and custom attribute group relations
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        void DeleteCustomAttributeGroupRelations(CustomAttributeGroup _customAttributeGroup);

        /// <summary>
        /// Gets the CAT & CAG relation properties.
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_customAttributeTemplate"></param>
        /// <param name="_isMandatory"></param>
        /// <param name="_displayOrder"></param>
        void LoadCustomAttributeGroupAndCustomAttributeTemplateRelationProperties(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate, out bool _isMandatory, out int _displayOrder);

        /// <summary>
        /// Gets all custom attribute groups which are assigned with display order to a custom attribute template.
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        /// <returns></returns>
        DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup);

        /// <summary>
        /// Gets all custom attribute groups with their custom attribute templates. 
        /// </summary>
        /// <returns></returns>
        DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate, Mandator _mandator);

        /// <summary>
        /// Gets the custom attribute group and custom attribute template assignments to order them afterwards.
        /// </summary>
        /// <param name="_customAttributeTemplate"></param>
        /// <returns></returns>
        DataTable GetCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeTemplate _customAttributeTemplate, Mandator _mandator);

        /// <summary>
        /// Saves the display order for a custom attribute group and custom attribute template assignment.
        /// </summary>
        /// <param name="_displayOrder"></param>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_customAttributeTemplate"></param> 
        void SaveDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(int _displayOrder, CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Gets display order from the custom attribute group and custom attribute template assignment.
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_customAttributeTemplate"></param>
        /// <returns></returns>
        int GetDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Gets a custom attribute template by its displayorder position for a custom attribute group.
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_displayOrder"></param>
        /// <returns></returns>
        DataTable GetCustomAttributeTemplateByGroupAndDisplayOrder(CustomAttributeGroup _customAttributeGroup, int _displayOrder);

        /// <summary>
        /// Gets the is mandatory flag from the custom attribute group and custom attribute template assignment.
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_customAttributeTemplate"></param>
        /// <returns></returns>
        bool GetIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Saves the is mandatory flag for a custom attribute group and custom attribute template assignment.
        /// </summary>
        /// <param name="_isMandatory"></param>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_customAttributeTemplate"></param>
        void SaveIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(bool _isMandatory, CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Deletes all custom attribute group relations
        /// </summary>
        /// <param name="_customAttributeTemplate"></param>
        void DeleteCustomAttributeTemplateRelations(CustomAttributeTemplate _customAttributeTemplate);
    }
}

/*
 * Declares how custom attribute templates are assigned to custom attribute groups, each assignment
 * carrying an is-mandatory flag and a display order. Assignments are read as DataTables from the
 * group side or the template side. They are added from a parameter object or from group, template,
 * flag and order, and deleted one pair at a time or for a whole group or template. Display order
 * and mandatory flag can also be read and saved per pair.
 */
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	public interface ICustomAttributeGroupAndCustomAttributeTemplateRelationManager {
		DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup(
			CustomAttributeGroup _customAttributeGroup
			);

		/// <summary>
		/// Returns both properties of one group–template pair through out parameters, in one call
		/// instead of the two separate getters further down.
		/// </summary>
		void GetCustomAttributeGroupAndCustomAttributeTemplateRelationProperties(
			CustomAttributeGroup _customAttributeGroup,
			CustomAttributeTemplate _customAttributeTemplate,
			out bool _isMandatory,
			out int _displayOrder
			);

		/// <summary>
		/// This add overload takes a bundled parameter object; the next one spells out the four
		/// values.
		/// </summary>
		void AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			CustomAttributeTemplateRelationParameter _customAttributeTemplateRelation
			);

		void AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			CustomAttributeGroup _customAttributeGroup,
			CustomAttributeTemplate _customAttributeTemplate,
			bool _isMandatory,
			int _displayOrder
			);

		void DeleteCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			CustomAttributeGroup _customAttributeGroup,
			CustomAttributeTemplate _customAttributeTemplate);

		/// <summary>
		/// Deletes all relations referring to the group.
		/// </summary>
		/// <param name="_customAttributeGroup"></param>
		void DeleteCustomAttributeGroupRelations(CustomAttributeGroup _customAttributeGroup);

		/// <summary>
		/// Deletes all relations referring to the template.
		/// </summary>
		/// <param name="_customAttributeTemplate"></param>
		void DeleteCustomAttributeTemplateRelations(CustomAttributeTemplate _customAttributeTemplate);

		DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeTemplate(
			CustomAttributeTemplate _customAttributeTemplate
			);

		DataTable GetCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			CustomAttributeTemplate _customAttributeTemplate
			);

		/// <summary>
		/// The value comes first here, then group and template, unlike the add method, where group
		/// and template lead.
		/// </summary>
		void SaveDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			int _displayOrder,
			CustomAttributeGroup _customAttributeGroup,
			CustomAttributeTemplate _customAttributeTemplate
			);

		/// <summary>
		/// Returns a single yes/no verdict on the display order of the group's assignments.
		/// </summary>
		bool IsDisplayOrderOfCustomAttributeGroupCorrect(
			CustomAttributeGroup _customAttributeGroup
			);

		int GetDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			CustomAttributeGroup _customAttributeGroup,
			CustomAttributeTemplate _customAttributeTemplate
			);

		/// <summary>
		/// Returns a DataTable rather than a single template for the given group and display order.
		/// </summary>
		DataTable GetCustomAttributeTemplateByGroupAndDisplayOrder(
			CustomAttributeGroup _customAttributeGroup,
			int _displayOrder
			);

		bool GetIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			CustomAttributeGroup _customAttributeGroup,
			CustomAttributeTemplate _customAttributeTemplate
			);

		/// <summary>
		/// As with the display-order setter, the new value is the first argument.
		/// </summary>
		void SaveIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(
			bool _isMandatory,
			CustomAttributeGroup _customAttributeGroup,
			CustomAttributeTemplate _customAttributeTemplate
			);
	}
}

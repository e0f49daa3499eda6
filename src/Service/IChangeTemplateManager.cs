/*
 * Declares loading change templates by numeric id or by a string id, listing them by category or
 * through a parameterless variant, and saving or deleting a template.
 */
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IChangeTemplateManager {
		ChangeTemplate GetChangeTemplateById(long _id);

		ChangeTemplate GetChangeTemplateByBoChangeTemplateID(
			string _boChangeTemplateID
			);

		IList GetChangeTemplatesOfCategory(
			ChangeCategory _category
			);

		IList GetChangeTemplatesOfCategory0();

		void DeleteChangeTemplate(
			ChangeTemplate _changeTemplate
			);

		void SaveChangeTemplate(
			ChangeTemplate _changeTemplate
			);
	}
}

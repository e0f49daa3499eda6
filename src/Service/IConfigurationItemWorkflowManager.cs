/*
 * Declares two CI workflow steps: ensuring a CI has an attachment header, and saving a CI–user
 * relation with custom attributes, addressed by ids.
 */
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IConfigurationItemWorkflowManager {
		void EnsureAttachmentHeaderExists(
			ConfigurationItem _configurationItem
			);

		void SaveRelation(long _configurationItemId, long _userId, IList _customAttributes);
	}
}

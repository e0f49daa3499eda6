/*
 * Declares lookup of change categories by id, as a full list, and through a parameterless getter.
 */
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IChangeCategoryManager {
		ChangeCategory GetChangeCategoryById(long _id);

		IList GetAllChangeCategories();

		ChangeCategory getChangeCategory0();
	}
}

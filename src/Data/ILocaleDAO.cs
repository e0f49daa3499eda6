using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for Locale Object Query
	/// </summary>
	public interface ILocaleDAO {
		Locale LoadById(long _id);

		Locale LoadByBoId(string _boLocaleId);

		/// <summary>
		/// Returns all locales except the one passed in, ordered by business-object id.
		/// </summary>
		IList LoadAllLocalesExceptProvidedAndOrderByBoId(Locale _locale);

		IList LoadAllLocalesAndOrderByBoId();
	}
}

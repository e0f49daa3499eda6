using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface ICountryManager {
		// .. Always have an id
		Country GetById(
			long _countryId
			);

		// .. BoLocale ids are not unique, always prefer the boId
		// .. in the DCOM interface
		Country GetByBoLocaleId(
			string _boLocaleId
			);

		Country GetByBoCountryId(
			string _boCountryId
			);

		Country GetByCountryDescription(
			string _description
			);

		IList GetAllCountries();

		Country GetByIsoCode(
			string _isoCode
			);
	}
}

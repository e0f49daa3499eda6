using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for ICountryDAO.
	/// </summary>
	public interface ICountryDAO
	{
		/// <summary>
		/// Each lookup below returns a single Country, keyed by the primary key, the back-office
		/// locale id, the back-office country id or the description.
		/// </summary>
		Country LoadById(long _countryId);
		Country LoadByBoLocaleId(string _boLocaleId);
		Country LoadByBoCountryId(string _boCountryId);
		Country LoadByCountryDescription(string _description);
		IList LoadAllCountries();
		/// <summary>
		/// Loads a country by its iso code.
		/// </summary>
		/// <param name="_isoCode"></param>
		/// <returns></returns>
		Country LoadByIsoCode(string _isoCode);
	}
}

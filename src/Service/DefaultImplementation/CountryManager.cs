/*
 * Thin country lookup service: every method forwards its argument to the injected country DAO and
 * returns its result unchanged, with no caching or validation.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
	public class CountryManager : ICountryManager
	{
		#region delegates

		/// <summary>
		/// Set through the write-only property before use; every lookup dereferences it without a
		/// null check.
		/// </summary>
		private ICountryDAO countryDAO;

		public ICountryDAO CountryDAO
		{
			set { countryDAO = value; }
		}

		#endregion

		#region ICountryManager Members

		public Country GetById(long _countryId)
		{
			// Returns whatever the DAO yields for a missing id; this layer adds no handling.
			return countryDAO.LoadById(_countryId);
		}

        public Country GetByBoLocaleId(string _boLocaleId) {
            return countryDAO.LoadByBoLocaleId(_boLocaleId);
        }
        public Country GetByBoCountryId(string _boCountryId) {
            return countryDAO.LoadByBoCountryId(_boCountryId);
        }
        public Country GetByCountryDescription(string _description) {
            return countryDAO.LoadByCountryDescription(_description);
        }

		public IList GetAllCountries()
		{
			return countryDAO.LoadAllCountries();
		}

		public Country GetByIsoCode(string _isoCode)
		{
			return countryDAO.LoadByIsoCode(_isoCode);
		}

		#endregion
	}
}

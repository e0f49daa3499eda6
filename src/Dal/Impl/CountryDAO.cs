/*
 * Looks up Country rows of tbCountry: each method turns one lookup key into a parameterized SQL
 * query, and the inherited loaders return the result as Country objects. The key is bound as @p0
 * rather than spliced into the SQL text. Single lookups go through LoadSingle and the full list
 * through LoadCollection.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CountryDAO : AbstractDAO, ICountryDAO
    {
        public Country LoadById(long _countryId)
        {
            return LoadById<Country>(_countryId);
        }

        /// <summary>
        /// The country of the locale with this business-object id.
        /// </summary>
        public Country LoadByBoLocaleId(string _boLocaleId)
        {
            // Goes from the locale to its country through tbLocale.tbCountry_ID, so a locale
            // without a country row finds no row.
            return LoadSingle<Country>("SELECT c.* FROM tbCountry c JOIN tbLocale l ON l.tbCountry_ID = c.tbCountry_ID WHERE l.boLocaleId = @p0", _boLocaleId);
        }

        public Country LoadByBoCountryId(string _boCountryId)
        {
            return LoadSingle<Country>("SELECT * FROM tbCountry WHERE boCountryId = @p0", _boCountryId);
        }

        public Country LoadByCountryDescription(string _description)
        {
            return LoadSingle<Country>("SELECT * FROM tbCountry WHERE description = @p0", _description);
        }

        public IList LoadAllCountries()
        {
            return LoadCollection<Country>("SELECT * FROM tbCountry ORDER BY description");
        }

        public Country LoadByIsoCode(string _isoCode)
        {
            return LoadSingle<Country>("SELECT * FROM tbCountry WHERE isoCode = @p0", _isoCode);
        }
    }
}

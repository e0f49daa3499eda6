/*
 * Serves locale lookups by passing each request straight to the locale data access object and
 * returning its result unchanged. The DAO has to be set through the LocaleDAO property before any
 * lookup runs.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// The LocaleManager contains the business logic of Locales.
    /// </summary>
    public class LocaleManager : ILocaleManager
    {
        #region Variables
        private ILocaleDAO localeDAO;
        #endregion Variables

        #region Properties
        /// <summary>
        /// Write-only, so the DAO can be supplied from outside but not read back through this
        /// class.
        /// </summary>
        public ILocaleDAO LocaleDAO
        {
            set { localeDAO = value; }
        }
        #endregion Properties

        #region Save/Delete/Load
        public Locale GetLocaleById(long _id)
        {
            return localeDAO.LoadById(_id);
        }

        public Locale GetLocaleByBoId(string _boLocaleId)
        {
            return localeDAO.LoadByBoId(_boLocaleId);
        }

        /// <summary>
        /// for the message template purposes
        /// </summary>
        /// <param name="_locale"></param>
        /// <returns></returns>
        public IList GetAllLocalesExceptProvidedAndOrderByBoId(Locale _locale)
        {
            // The exclusion and the ordering are done entirely by this single DAO call.
            return localeDAO.LoadAllLocalesExceptProvidedAndOrderByBoId(_locale);
        }

        public IList GetAllLocalesAndOrderByBoId()
        {
            return localeDAO.LoadAllLocalesAndOrderByBoId();
        }
        #endregion
    }
}

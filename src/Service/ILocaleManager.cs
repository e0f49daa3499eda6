/*
 * Declares locale lookups by numeric id or string BO id, and lists of locales ordered by BO id,
 * optionally leaving out one given locale.
 */
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;


namespace CalsaVel.Service
{
    public interface ILocaleManager
    {
        Locale GetLocaleById(long _Id);
        Locale GetLocaleByBoId(string _boLocaleId);
        IList GetAllLocalesExceptProvidedAndOrderByBoId(Locale _locale);
        IList GetAllLocalesAndOrderByBoId();
    }
}

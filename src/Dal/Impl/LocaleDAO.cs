using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class LocaleDAO : AbstractDAO, ILocaleDAO
    {
        public Locale LoadById(long _id)
        {
            return LoadById<Locale>(_id);
        }

        public Locale LoadByBoId(string _boLocaleId)
        {
            return LoadSingle<Locale>("SELECT * FROM tbLocale WHERE boLocaleId = @p0", _boLocaleId);
        }

        public IList LoadAllLocalesExceptProvidedAndOrderByBoId(Locale _locale)
        {
            return LoadCollection<Locale>("SELECT * FROM tbLocale WHERE tbLocale_ID <> @p0 ORDER BY boLocaleId", _locale != null ? _locale.Id : 0L);
        }

        public IList LoadAllLocalesAndOrderByBoId()
        {
            return LoadCollection<Locale>("SELECT * FROM tbLocale ORDER BY boLocaleId");
        }
    }
}

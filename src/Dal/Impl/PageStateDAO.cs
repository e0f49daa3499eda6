using System;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class PageStateDAO : AbstractDAO, IPageStateDAO
    {
        public void Save(PageState _pageState)
        {
            SaveObject(_pageState);
        }

        public PageState LoadByPageStateKey(string _key)
        {
            return LoadSingle<PageState>("SELECT * FROM tbPageState WHERE pageStateKey = @p0", _key);
        }

        public bool DeletePageState(string _key)
        {
            return Execute("DELETE FROM tbPageState WHERE pageStateKey = @p0", _key) > 0;
        }

        public int DeleteAllPageStatesOfSession(string _sessionId)
        {
            return Execute("DELETE FROM tbPageState WHERE sessionId = @p0", _sessionId);
        }

        public int DeleteOlderPageStates(DateTime _date)
        {
            return Execute("DELETE FROM tbPageState WHERE dateCreated < @p0", _date);
        }
    }
}

/*
 * Declares server-side storage of WebForms page state Pairs, saved under a string key and a
 * session id, with an IStateFormatter passed in to convert the Pair for storage; entries can be
 * deleted singly, per session, or cleaned up by an expiration period.
 */
using System;
using CalsaVel.Support;
using System.Web.UI;


namespace CalsaVel.Service
{
    public interface IPageStateManager
    {
        void Save(String _sessionId, String _key, Pair _pageStatePair, IStateFormatter _formatter);

        Pair RestorePageState(String _key, IStateFormatter _formatter);

        Pair LoadPageState(String _key, IStateFormatter _formatter);

        bool Delete(String _key);

        Int32 DeleteAllOfSession(String _sessionId);

        Int32 CleanupOldPageStateData(Int32 _pageStateExpirationPeriod);
    }
}

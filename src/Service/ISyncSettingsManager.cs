/*
 * Declares creating sync settings, loading them by numeric ID or by client Guid, and saving them.
 */
using System;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface ISyncSettingsManager{
        SyncSettings CreateSettings();
        SyncSettings LoadById(long id);
        SyncSettings LoadByClientId(Guid clientId);
        void Save(SyncSettings settings);
    }
}

/*
 * Declares release lookup by id, saving, deletion, listing with or without deleted releases, a
 * DataTable of releases for an int status, and a search by ReleaseSearchParameters.
 */
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;
using System.Data;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IReleaseManager
    {
        Release GetReleaseById(long _id);

        void SaveRelease(Release _Release);
        IList GetAllReleases();
        IList GetAllReleases(bool _includeDeleted);

        DataTable GetReleasesByStatus(int status);

        void Delete(Release release);

        DataTable Search(ReleaseSearchParameters searchParameters);
    }
}

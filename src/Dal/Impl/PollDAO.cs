/*
 * Reads, saves and deletes polls through AbstractDAO's helpers, keeping base polls apart from
 * their translations. Base-poll queries require both parent and locale to be NULL. Translations
 * are found by parent id and locale.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// A base poll has no parent and no locale; its translations are child polls with a locale.
    /// </summary>
    public class PollDAO : AbstractDAO, IPollDAO
    {
        public void Delete(Poll _poll)
        {
            DeleteObject(_poll);
        }

        public Poll LoadActiveUnlocalizedPoll(Mandator _mandator)
        {
            // A row with a parent or a locale is a translation, so a child poll marked active is
            // not returned here.
            return LoadSingle<Poll>("SELECT * FROM tbPoll WHERE tbMandator_ID = @p0 AND isActive = true AND tbParentPoll_ID IS NULL AND tbLocale_ID IS NULL", _mandator);
        }

        public Poll LoadLocalizedChildPollOfActivePoll(Mandator _mandator, Locale _locale)
        {
            // Activity is tested on the parent only: the child is reached through the mandator's
            // active base poll.
            return LoadSingle<Poll>("SELECT c.* FROM tbPoll c JOIN tbPoll p ON p.tbPoll_ID = c.tbParentPoll_ID "
                                    + "WHERE p.tbMandator_ID = @p0 AND p.isActive = true AND c.tbLocale_ID = @p1", _mandator, _locale);
        }

        public Poll LoadLocalizedChildPoll(Poll _poll, Locale _locale)
        {
            return LoadSingle<Poll>("SELECT * FROM tbPoll WHERE tbParentPoll_ID = @p0 AND tbLocale_ID = @p1", _poll, _locale);
        }

        public IList LoadChildPolls(Poll _poll)
        {
            return LoadCollection<Poll>("SELECT * FROM tbPoll WHERE tbParentPoll_ID = @p0 ORDER BY tbPoll_ID", _poll);
        }

        public IList LoadAllUnlocalizedPolls(Mandator _mandator, string _sortColumn, string _sortOrder)
        {
            // The filter sits in the aliased subquery q, and the ORDER BY from CaseQueryFilter is
            // appended after it.
            return LoadCollection<Poll>("SELECT * FROM (SELECT * FROM tbPoll WHERE tbMandator_ID = @p0 AND tbParentPoll_ID IS NULL AND tbLocale_ID IS NULL) q"
                                        + CaseQueryFilter.OrderBy(_sortColumn, _sortOrder, "name"), _mandator);
        }

        public Poll LoadPollById(long _tbPollID)
        {
            return LoadById<Poll>(_tbPollID);
        }

        public void SavePoll(Poll _poll)
        {
            SaveObject(_poll);
        }

        public void SetAllPollsToInactive(Mandator _mandator)
        {
            // This updates every row with this mandator id, with no filter on parent or locale.
            Execute("UPDATE tbPoll SET isActive = false WHERE tbMandator_ID = @p0", _mandator);
        }
    }
}

/*
 * Declares poll management: localized polls and answers with fallback to a default, the active
 * poll per locale and optionally per mandator, case poll storage, saving and deleting polls and
 * answers, activation and deactivation, and a DataTable export of raw poll data filtered by
 * category, privacy, date range and mandator.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;


namespace CalsaVel.Service
{
    public interface IPollManager
    {

        CasePoll GetLocalizedCasePoll(Locale _locale, CasePoll _casePoll);
        Poll GetLocalizedPollWithFallbackToDefault(Locale _locale, Poll _currentPoll);

        PollAnswer GetLocalizedPollAnswer(Poll _poll, PollAnswer _pollAnswer);

        Poll GetCurrentActivePollByLocale(Locale _locale);

        Poll GetCurrentActivePollByLocaleAndMandator(Locale _locale, Mandator _mandator);

        void SaveCasePoll(CasePoll _casePoll);

        void DeletePoll(Poll _poll);

        void DeletePollAnswer(PollAnswer _pollAnswer);

        IList GetCasePollsByCase(Case _case);

        /// <summary>
        /// Answers are fetched for one question number of a poll, given as int.
        /// </summary>
        IList GetLocalizedPollAnswersForQuestionWithFallbackToDefaultAnswer(Poll _poll, int _questionNumber);

        DataTable GetRawDataExport(SupportCategory _activeSupportCategory, IList _currentAndSubCategoryList, bool _showPrivate, DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, Mandator _mandator);

        IList GetAllUnlocalizedPolls(string _sortColumn, string _sortOrder);

        Poll GetPollById(long tbPollID);
        void SavePoll(Poll currentPoll);

        /// <summary>
        /// Takes the selected locale and the base poll and returns a localized Poll for them.
        /// </summary>
        Poll GetLocalizedPollOrCreateIt(Locale _selectedLocale, Poll _basePoll);

        /// <summary>
        /// Searches a poll's answers for one question number, with a locale given for translations,
        /// and returns them as a DataTable.
        /// </summary>
        DataTable SearchPollAnswersWithTranslationByQuestionNumber(Poll _poll, Locale _translationLocale, int _questionNo);
        PollAnswer GetPollAnswerById(Int64 _Id);
        void SavePollAnswer(PollAnswer _pollAnswer);
        void SetActivePoll(Poll _poll);
        void DeactivatePoll(Poll poll);
    }
}

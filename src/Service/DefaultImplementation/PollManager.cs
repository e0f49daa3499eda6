/*
 * Manages polls, their answers and case polls through three DAOs, and resolves localized versions.
 * A base poll has no locale; localized child polls point to it through parentPoll, and their
 * answers point to base answers through parentPollAnswer. Lookups load the child for a locale and
 * fall back to the base when the DAO reports an empty result. Some lookups then copy base texts
 * into child fields left blank. Where no mandator is given, the current user's role supplies it.
 * Deletes cascade from base to children to answers inside a transaction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Spring.Transaction.Interceptor;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class PollManager : IPollManager
    {
        /// <summary>
        /// These are set only through the write-only properties below. The DAOs must be injected
        /// before use, and userContextManager must be injected before any method that reads the
        /// current role's mandator.
        /// </summary>
        private IPollDAO pollDAO;
        private IPollAnswerDAO pollAnswerDAO;
        private ICasePollDAO casePollDAO;
        private IUserContextManager userContextManager;

        public IPollDAO PollDAO
        {
            set { pollDAO = value; }
        }

        public IPollAnswerDAO PollAnswerDAO
        {
            set { pollAnswerDAO = value; }
        }

        public ICasePollDAO CasePollDAO
        {
            set { casePollDAO = value; }
        }


        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }
       
        public void SaveCasePoll( CasePoll _casePoll )
        {
            casePollDAO.Save( _casePoll );
        }


        public DataTable GetRawDataExport( SupportCategory _activeSupportCategory, IList _currentAndSubCategoryList,
                                           bool _showPrivate, System.DateTime _startDate, System.DateTime _endDate,
                                           string _sortColumn, string _sortOrder, Mandator _mandator )
        {
            return casePollDAO.LoadPollDataForRawExport( _activeSupportCategory, _currentAndSubCategoryList,
                                                         _showPrivate, _startDate, _endDate, _sortColumn, _sortOrder,
                                                         _mandator );
        }

        /// <summary>
        /// Only a base poll (one with no locale) has its child polls loaded. Each child is deleted
        /// by a recursive call, and that call finds no grandchildren because a child has a locale.
        /// Children go first, then this poll's answers, then the poll, so no rows are left pointing
        /// at a deleted poll.
        /// </summary>
        [Transaction()]
        public void DeletePoll( Poll _poll )
        {
            IList childPolls = new ArrayList();
            if ( _poll.locale == null ) // a poll without locale is the base poll, that can have child polls
            {
                childPolls = pollDAO.LoadChildPolls( _poll );
            }

            // recursively delete all child polls
            for ( int i = 0; i < childPolls.Count; i++ )
            {
                Poll childPoll = childPolls[ i ] as Poll;
                DeletePoll( childPoll );
            }

            pollAnswerDAO.DeleteAllPollAnswersOfPoll( _poll );


            pollDAO.Delete( _poll );
        }

        [Transaction()]
        public void DeletePollAnswer( PollAnswer _pollAnswer )
        {
            // Translations of the answer are removed before the answer they point to.
            pollAnswerDAO.DeleteAllChildPollAnswers( _pollAnswer );
            pollAnswerDAO.Delete( _pollAnswer );
        }


        /// <summary>
        /// Changes the passed case poll in place and returns the same object.
        /// </summary>
        public CasePoll GetLocalizedCasePoll( Locale _locale, CasePoll _casePoll )
        {
            // The poll is resolved before the answers, because each answer is matched against the
            // resolved poll's Id.
            _casePoll.poll = GetLocalizedPollWithFallbackToDefault( _locale, _casePoll.poll );

            _casePoll.answer01 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer01 );
            _casePoll.answer02 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer02 );
            _casePoll.answer03 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer03 );
            _casePoll.answer04 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer04 );
            _casePoll.answer05 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer05 );
            _casePoll.answer06 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer06 );
            _casePoll.answer07 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer07 );
            _casePoll.answer08 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer08 );
            _casePoll.answer09 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer09 );
            _casePoll.answer10 = GetLocalizedPollAnswer( _casePoll.poll, _casePoll.answer10 );
            
            // replace empty question texts with default question text
            Poll poll = _casePoll.poll;
            // Only a child poll has a parent to copy from. Every text field must be non-null,
            // since Trim is called on each one. A field that is empty or whitespace-only takes the
            // parent's text.
            if ( poll.parentPoll != null )
            {
                if ( poll.name.Trim().Equals( string.Empty ) )
                {
                    poll.name = poll.parentPoll.name;
                }
                
                if ( poll.pollText.Trim().Equals(string.Empty) )
                {
                    poll.pollText = poll.parentPoll.pollText;
                }

                if ( poll.question01.Trim().Equals( string.Empty ) )
                {
                    poll.question01 = poll.parentPoll.question01;
                }

                if ( poll.question02.Trim().Equals( string.Empty ) )
                {
                    poll.question02 = poll.parentPoll.question02;
                }

                if ( poll.question03.Trim().Equals( string.Empty ) )
                {
                    poll.question03 = poll.parentPoll.question03;
                }

                if ( poll.question04.Trim().Equals( string.Empty ) )
                {
                    poll.question04 = poll.parentPoll.question04;
                }

                if ( poll.question05.Trim().Equals( string.Empty ) )
                {
                    poll.question05 = poll.parentPoll.question05;
                }

                if ( poll.question06.Trim().Equals( string.Empty ) )
                {
                    poll.question06 = poll.parentPoll.question06;
                }

                if ( poll.question07.Trim().Equals( string.Empty ) )
                {
                    poll.question07 = poll.parentPoll.question07;
                }

                if ( poll.question08.Trim().Equals( string.Empty ) )
                {
                    poll.question08 = poll.parentPoll.question08;
                }

                if ( poll.question09.Trim().Equals( string.Empty ) )
                {
                    poll.question09 = poll.parentPoll.question09;
                }

                if ( poll.question10.Trim().Equals( string.Empty ) )
                {
                    poll.question10 = poll.parentPoll.question10;
                }

                if ( poll.questionComment.Trim().Equals( string.Empty ) )
                {
                    poll.questionComment = poll.parentPoll.questionComment;
                }
            }

            // replace empty answer texts with default answer texts
            if ( _casePoll.answer01 != null && _casePoll.answer01.parentPollAnswer != null
                 && _casePoll.answer01.text.Trim().Equals( string.Empty ) )
            {
                // A translated answer with blank text is replaced by its base answer object, so
                // the case poll then references the base answer itself and not just its text. The
                // same is done for all ten answers.
                _casePoll.answer01 = _casePoll.answer01.parentPollAnswer;
            }
            if ( _casePoll.answer02 != null && _casePoll.answer02.parentPollAnswer != null
                 && _casePoll.answer02.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer02 = _casePoll.answer02.parentPollAnswer;
            }
            if ( _casePoll.answer03 != null && _casePoll.answer03.parentPollAnswer != null
                 && _casePoll.answer03.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer03 = _casePoll.answer03.parentPollAnswer;
            }
            if ( _casePoll.answer04 != null && _casePoll.answer04.parentPollAnswer != null
                 && _casePoll.answer04.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer04 = _casePoll.answer04.parentPollAnswer;
            }
            if ( _casePoll.answer05 != null && _casePoll.answer05.parentPollAnswer != null
                 && _casePoll.answer05.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer05 = _casePoll.answer05.parentPollAnswer;
            }
            if ( _casePoll.answer06 != null && _casePoll.answer06.parentPollAnswer != null
                 && _casePoll.answer06.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer06 = _casePoll.answer06.parentPollAnswer;
            }
            if ( _casePoll.answer07 != null && _casePoll.answer07.parentPollAnswer != null
                 && _casePoll.answer07.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer07 = _casePoll.answer07.parentPollAnswer;
            }
            if ( _casePoll.answer08 != null && _casePoll.answer08.parentPollAnswer != null
                 && _casePoll.answer08.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer08 = _casePoll.answer08.parentPollAnswer;
            }
            if ( _casePoll.answer09 != null && _casePoll.answer09.parentPollAnswer != null
                 && _casePoll.answer09.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer09 = _casePoll.answer09.parentPollAnswer;
            }
            if ( _casePoll.answer10 != null && _casePoll.answer10.parentPollAnswer != null
                 && _casePoll.answer10.text.Trim().Equals( string.Empty ) )
            {
                _casePoll.answer10 = _casePoll.answer10.parentPollAnswer;
            }

            return _casePoll;
        }


        /// <summary>
        /// Expects a non-null locale, since its Id is read. A poll already in that locale is
        /// returned unchanged. Otherwise the base poll is found (the parent of a child, or the poll
        /// itself) and its child for the locale is loaded. For example, a German child asked for
        /// French goes to its base: the French child is returned if it exists, else the base poll.
        /// </summary>
        public Poll GetLocalizedPollWithFallbackToDefault( Locale _locale, Poll _poll )
        {
            if ( _poll.locale != null && _poll.locale.Id == _locale.Id )
            {
                return _poll;
            }
            Poll parentPoll = _poll;
            if ( _poll.parentPoll != null ) // create reference to parent poll
            {
                parentPoll = _poll.parentPoll;
            }
            try
            {
                return pollDAO.LoadLocalizedChildPoll( parentPoll, _locale );
            }
            catch ( Spring.Dao.EmptyResultDataAccessException )
            {
                return parentPoll;
            }
        }


        /// <summary>
        /// A null answer passes through unchanged, and so does an answer that already belongs to
        /// the given poll. Otherwise the base answer is found, and its child answer for that poll
        /// is loaded, falling back to the base answer. The answer's poll must be non-null, since
        /// its Id is read.
        /// </summary>
        public PollAnswer GetLocalizedPollAnswer( Poll _poll, PollAnswer _pollAnswer )
        {
            if ( _pollAnswer == null || _pollAnswer.poll.Id == _poll.Id )
            {
                return _pollAnswer;
            }
            PollAnswer parentPollAnswer = _pollAnswer;
            if ( _pollAnswer.parentPollAnswer != null ) // create reference to parent poll answer
            {
                parentPollAnswer = _pollAnswer.parentPollAnswer;
            }
            try
            {
                return pollAnswerDAO.LoadChildPollAnswerOfPoll( parentPollAnswer, _poll );
            }
            catch ( Spring.Dao.EmptyResultDataAccessException )
            {
                return parentPollAnswer;
            }
        }


        /// <summary>
        /// The result starts as a new unsaved Poll, which is returned when neither lookup finds
        /// anything. A null or non-persistent locale asks for the active base poll of the current
        /// mandator; any other locale asks for the active poll's child in that locale.
        /// </summary>
        public Poll GetCurrentActivePollByLocale( Locale _locale )
        {
            Poll currentActivePoll = new Poll(); 
            
            try
            {
                if (_locale == null || !_locale.isPersistent())
                {
                    currentActivePoll = pollDAO.LoadActiveUnlocalizedPoll(userContextManager.CurrentUser.currentRole.mandator);
                }
                else
                {
                    currentActivePoll = pollDAO.LoadLocalizedChildPollOfActivePoll(userContextManager.CurrentUser.currentRole.mandator, _locale);
                }
            }
            catch ( Spring.Dao.EmptyResultDataAccessException )
            {
                // With no active poll in the locale, the method calls itself once with a null
                // locale to get the base poll. That inner call takes the first branch and never
                // recurses again. For example, French with no French child returns the base poll,
                // which has no parent, so the blank-filling below is skipped.
                if ( _locale != null )
                {
                    currentActivePoll = GetCurrentActivePollByLocale( null ); // try getting default poll
                }
            }
            
            // replace empty question texts with default question text
            if ( currentActivePoll.isPersistent() && currentActivePoll.parentPoll != null && _locale != null )
            {
                if ( currentActivePoll.name.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.name = currentActivePoll.parentPoll.name;
                }

                if (currentActivePoll.pollText.Trim().Equals(string.Empty))
                {
                    currentActivePoll.pollText = currentActivePoll.parentPoll.pollText;
                }

                if ( currentActivePoll.question01.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question01 = currentActivePoll.parentPoll.question01;
                }

                if ( currentActivePoll.question02.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question02 = currentActivePoll.parentPoll.question02;
                }

                if ( currentActivePoll.question03.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question03 = currentActivePoll.parentPoll.question03;
                }

                if ( currentActivePoll.question04.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question04 = currentActivePoll.parentPoll.question04;
                }

                if ( currentActivePoll.question05.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question05 = currentActivePoll.parentPoll.question05;
                }

                if ( currentActivePoll.question06.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question06 = currentActivePoll.parentPoll.question06;
                }

                if ( currentActivePoll.question07.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question07 = currentActivePoll.parentPoll.question07;
                }

                if ( currentActivePoll.question08.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question08 = currentActivePoll.parentPoll.question08;
                }

                if ( currentActivePoll.question09.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question09 = currentActivePoll.parentPoll.question09;
                }

                if ( currentActivePoll.question10.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.question10 = currentActivePoll.parentPoll.question10;
                }

                if ( currentActivePoll.questionComment.Trim().Equals( string.Empty ) )
                {
                    currentActivePoll.questionComment = currentActivePoll.parentPoll.questionComment;
                }
            }
            return currentActivePoll;
        }

        /// <summary>
        /// Same steps as GetCurrentActivePollByLocale, but it uses the given mandator and not the
        /// current user's. It therefore needs no user context, and its fallback call also passes
        /// the given mandator.
        /// </summary>
        public Poll GetCurrentActivePollByLocaleAndMandator(Locale _locale, Mandator _mandator)
        {
            Poll currentActivePoll = new Poll();

            try
            {
                if (_locale == null || !_locale.isPersistent())
                {
                    currentActivePoll = pollDAO.LoadActiveUnlocalizedPoll(_mandator);
                }
                else
                {
                    currentActivePoll = pollDAO.LoadLocalizedChildPollOfActivePoll(_mandator, _locale);
                }
            }
            catch (Spring.Dao.EmptyResultDataAccessException)
            {
                if (_locale != null)
                {
                    currentActivePoll = GetCurrentActivePollByLocaleAndMandator(null, _mandator); // try getting default poll
                }
            }

            // replace empty question texts with default question text
            if (currentActivePoll.isPersistent() && currentActivePoll.parentPoll != null && _locale != null)
            {
                if (currentActivePoll.name.Trim().Equals(string.Empty))
                {
                    currentActivePoll.name = currentActivePoll.parentPoll.name;
                }

                if (currentActivePoll.pollText.Trim().Equals(string.Empty))
                {
                    currentActivePoll.pollText = currentActivePoll.parentPoll.pollText;
                }

                if (currentActivePoll.question01.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question01 = currentActivePoll.parentPoll.question01;
                }

                if (currentActivePoll.question02.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question02 = currentActivePoll.parentPoll.question02;
                }

                if (currentActivePoll.question03.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question03 = currentActivePoll.parentPoll.question03;
                }

                if (currentActivePoll.question04.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question04 = currentActivePoll.parentPoll.question04;
                }

                if (currentActivePoll.question05.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question05 = currentActivePoll.parentPoll.question05;
                }

                if (currentActivePoll.question06.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question06 = currentActivePoll.parentPoll.question06;
                }

                if (currentActivePoll.question07.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question07 = currentActivePoll.parentPoll.question07;
                }

                if (currentActivePoll.question08.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question08 = currentActivePoll.parentPoll.question08;
                }

                if (currentActivePoll.question09.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question09 = currentActivePoll.parentPoll.question09;
                }

                if (currentActivePoll.question10.Trim().Equals(string.Empty))
                {
                    currentActivePoll.question10 = currentActivePoll.parentPoll.question10;
                }

                if (currentActivePoll.questionComment.Trim().Equals(string.Empty))
                {
                    currentActivePoll.questionComment = currentActivePoll.parentPoll.questionComment;
                }
            }
            return currentActivePoll;
        }




        public IList GetCasePollsByCase( Case _case )
        {
            return casePollDAO.LoadCasePollsByCase( _case );
        }

        /// <summary>
        /// Collects this poll's non-blank answers to the question, then the base poll's answers
        /// that no collected translation points to, and sorts them by base sort order. For example,
        /// base answers A (id 1, order 1), B (id 2, order 2) and C (id 3, order 3), with a French
        /// poll holding a translated B and a blank translation of A, give A, B-French, C.
        /// </summary>
        public IList GetLocalizedPollAnswersForQuestionWithFallbackToDefaultAnswer( Poll _poll, int _questionNumber )
        {
            List<PollAnswer> pollAnswers = new List<PollAnswer>();
            IList localizedPollAnswers = pollAnswerDAO.LoadAllPollAnswersOfPollForOneQuestion( _poll, _questionNumber );
            List<long> alreadyAddedPollAnswersIds = new List<long>();
            foreach ( PollAnswer pollAnswer in localizedPollAnswers )
            {
                if ( !pollAnswer.text.Trim().Equals( string.Empty ) ) //ignore empty answers
                {
                    pollAnswers.Add( pollAnswer );
                    // The parent id is recorded, so the base answer of a translation is skipped
                    // below. Answers of a base poll have no parent.
                    if ( pollAnswer.parentPollAnswer != null )
                    {
                        alreadyAddedPollAnswersIds.Add( pollAnswer.parentPollAnswer.Id );
                    }
                }
            }
            // Only a child poll has base answers to fall back on; for a base poll the list holds
            // just its own non-blank answers.
            if ( _poll.parentPoll != null ) // fallback if pollAnswerText seems not be translated
            {
                IList defaultPollAnswers = pollAnswerDAO.LoadAllPollAnswersOfPollForOneQuestion(_poll.parentPoll,_questionNumber);
                foreach ( PollAnswer pollAnswer in defaultPollAnswers )
                {
                    if ( !alreadyAddedPollAnswersIds.Contains( pollAnswer.Id ) )
                    {
                        pollAnswers.Add( pollAnswer );
                        // Recording each added id also keeps an answer listed twice by the DAO
                        // from being added twice.
                        alreadyAddedPollAnswersIds.Add( pollAnswer.Id );
                    }
                }
            }
            // Sorting uses base sort order, so translations and base answers fall into one
            // sequence.
            pollAnswers.Sort( SortPollAnswers );
            return pollAnswers;
        }


        public IList GetAllUnlocalizedPolls( string _sortColumn, string _sortOrder )
        {
            // Limited to the current role's mandator; sorting is passed straight through to the
            // DAO.
            return pollDAO.LoadAllUnlocalizedPolls( userContextManager.CurrentUser.currentRole.mandator, _sortColumn, _sortOrder );
        }

        public Poll GetPollById( long _tbPollId )
        {
            return pollDAO.LoadPollById( _tbPollId );
        }

        public void SavePoll( Poll _currentPoll )
        {
            // A poll without a mandator is assigned the current role's mandator before saving.
            if (_currentPoll.Mandator == null )
            {
                _currentPoll.Mandator = userContextManager.CurrentUser.currentRole.mandator;
            }
            pollDAO.SavePoll( _currentPoll );
        }


        /// <summary>
        /// Returns the stored child of the base poll for the locale. If there is none, it returns a
        /// new Poll linked to the base and locale, which is not saved here.
        /// </summary>
        public Poll GetLocalizedPollOrCreateIt( Locale _selectedLocale, Poll _basePoll )
        {
            Poll selectedPoll;

            try
            {
                selectedPoll = pollDAO.LoadLocalizedChildPoll( _basePoll, _selectedLocale );
            }
            catch ( Spring.Dao.EmptyResultDataAccessException )
            {
                selectedPoll = new Poll();
                selectedPoll.parentPoll = _basePoll;
                selectedPoll.locale = _selectedLocale;
            }
            return selectedPoll;
        }

        public DataTable SearchPollAnswersWithTranslationByQuestionNumber( Poll _poll, Locale _translationLocale,
                                                                           int _questionNo )
        {
            // A null locale is replaced by a new blank Locale, so the DAO always receives an
            // object.
            Locale translationLocale = _translationLocale ?? new Locale();
            return pollAnswerDAO.LoadPollAnswersWithTranslationForOneQuestion( _poll, translationLocale, _questionNo );
        }

        public PollAnswer GetPollAnswerById( long _id )
        {
            return pollAnswerDAO.LoadPollAnswerById( _id );
        }

        public void SavePollAnswer( PollAnswer _pollAnswer )
        {
            pollAnswerDAO.SavePollAnswer( _pollAnswer );
        }

        /// <summary>
        /// Clears the active flag on the poll's mandator's polls and then sets it on this one,
        /// inside one transaction, so a failure rolls back both steps.
        /// </summary>
        [Transaction()]
        public void SetActivePoll( Poll _poll )
        {
            pollDAO.SetAllPollsToInactive( _poll.Mandator );
            _poll.isActive = true;
            pollDAO.SavePoll( _poll );
        }

        public void DeactivatePoll( Poll _poll )
        {
            // Only the flag is cleared; other polls are left as they are.
            _poll.isActive = false;
            pollDAO.SavePoll( _poll );
        }

        /// <summary>
        /// A translation sorts by its base answer's SortOrder, and a base answer by its own. For
        /// example, a translation of a base answer with order 2 sorts between base answers with
        /// orders 1 and 3. The order is ascending.
        /// </summary>
        private static int SortPollAnswers( PollAnswer _x, PollAnswer _y )
        {
            int xSortOrder = ( _x.parentPollAnswer == null ) ? _x.SortOrder : _x.parentPollAnswer.SortOrder;
            int ySortOrder = ( _y.parentPollAnswer == null ) ? _y.SortOrder : _y.parentPollAnswer.SortOrder;
            return xSortOrder.CompareTo( ySortOrder );
        }
    }
}

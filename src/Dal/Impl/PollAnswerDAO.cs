using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The answers of a translated poll are children of the answers of its base poll.
    /// </summary>
    public class PollAnswerDAO : AbstractDAO, IPollAnswerDAO
    {
        public void Delete(PollAnswer _pollAnswer)
        {
            DeleteObject(_pollAnswer);
        }

        public PollAnswer LoadChildPollAnswerOfPoll(PollAnswer _pollAnswer, Poll _poll)
        {
            return LoadSingle<PollAnswer>("SELECT * FROM tbPollAnswer WHERE tbParentPollAnswer_ID = @p0 AND tbPoll_ID = @p1", _pollAnswer, _poll);
        }

        public void DeleteAllChildPollAnswers(PollAnswer _pollAnswer)
        {
            Execute("DELETE FROM tbPollAnswer WHERE tbParentPollAnswer_ID = @p0", _pollAnswer);
        }

        public IList LoadAllPollAnswersOfPollForOneQuestion(Poll _poll, int _questionNumber)
        {
            return LoadCollection<PollAnswer>("SELECT * FROM tbPollAnswer WHERE tbPoll_ID = @p0 AND questionNo = @p1 ORDER BY sortOrder, tbPollAnswer_ID", _poll, _questionNumber);
        }

        public void DeleteAllPollAnswersOfPoll(Poll _poll)
        {
            Execute("DELETE FROM tbPollAnswer WHERE tbPoll_ID = @p0", _poll);
        }

        public PollAnswer LoadPollAnswerById(long _id)
        {
            return LoadById<PollAnswer>(_id);
        }

        /// <summary>
        /// The answers of the poll to the question (tbPollAnswer_ID, questionNo, text, value,
        /// sortOrder) with the id and text of their translation in the poll's child poll of the
        /// locale (translationPollAnswerId, translationText; NULL where there is none).
        /// </summary>
        public DataTable LoadPollAnswersWithTranslationForOneQuestion(Poll _poll, Locale _translationLocale, int _questionNo)
        {
            return Query("SELECT a.tbPollAnswer_ID, a.questionNo, a.text, a.value, a.sortOrder, t.tbPollAnswer_ID AS translationPollAnswerId, t.text AS translationText "
                         + "FROM tbPollAnswer a LEFT JOIN (SELECT ca.* FROM tbPollAnswer ca JOIN tbPoll cp ON cp.tbPoll_ID = ca.tbPoll_ID WHERE cp.tbParentPoll_ID = @p0 AND cp.tbLocale_ID = @p1) t "
                         + "ON t.tbParentPollAnswer_ID = a.tbPollAnswer_ID WHERE a.tbPoll_ID = @p0 AND a.questionNo = @p2 ORDER BY a.sortOrder, a.tbPollAnswer_ID",
                         _poll, _translationLocale, _questionNo);
        }

        public void SavePollAnswer(PollAnswer _pollAnswer)
        {
            SaveObject(_pollAnswer);
        }
    }
}

using System;
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using System.Collections.Generic;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for PollAnswer Object Query
	/// </summary>
	public interface IPollAnswerDAO {
		/// <summary>
		/// Deletes a single poll answer.
		/// </summary>
		void Delete(PollAnswer _pollAnswer);
		/// <summary>
		/// Returns the localized child answer that belongs to the given answer within the given
		/// poll.
		/// </summary>
		PollAnswer LoadChildPollAnswerOfPoll(PollAnswer _pollAnswer, Poll _poll);
		/// <summary>
		/// Removes the localized children of an answer; do this before deleting the answer itself.
		/// </summary>
		void DeleteAllChildPollAnswers(PollAnswer _pollAnswer);
		/// <summary>
		/// Returns the answers for one question of the poll, selected by question number.
		/// </summary>
		IList LoadAllPollAnswersOfPollForOneQuestion(Poll _poll, int _questionNumber);
		/// <summary>
		/// Removes every answer of the poll, for use before the poll is deleted.
		/// </summary>
		void DeleteAllPollAnswersOfPoll(Poll _poll);
		
		/// <summary>
		/// Loads one poll answer by its database id.
		/// </summary>
		PollAnswer LoadPollAnswerById(long _id);
		
		/// <summary>
		/// Returns all polls answers lesewise with translation if available for one question, for selected language
		/// </summary>
		/// <param name="_poll">parent poll</param>
		/// <param name="_translationLocale">translation language</param>
		/// <param name="_questionNo"></param>
		/// <returns></returns>
		DataTable LoadPollAnswersWithTranslationForOneQuestion(Poll _poll, Locale _translationLocale, int _questionNo);

		/// <summary>
		/// Stores a new or changed poll answer.
		/// </summary>
		void SavePollAnswer(PollAnswer _pollAnswer);

	}
}

/*
 * Checks customer polls: a base poll with answers, its translation into a locale, making a poll
 * active, reading a poll in a locale with fallback to the base texts, answering a poll for a case,
 * and deleting a poll. MailArea supplies a new mandator with its locale, category, agent,
 * customers and mail templates, and MailServer collects the mails that the poll workflow sends.
 * The helpers save polls and answers through the poll manager. A translated answer points to its
 * base answer as parent, and the localized lookups pair the two through that link.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Service.DefaultImplementation;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J18: customer polls of a mandator of their own, translated, made active and answered for a
    /// case.
    /// </summary>
    [Collection("context")]
    public class PollTests
    {
        private readonly ContextFixture fixture;
        private readonly IPollManager polls;

        public PollTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            polls = _fixture.Get<IPollManager>("pollManager");
        }

        /// <summary>
        /// A base poll with a poll text, a first question and a comment question. Translate changes
        /// only the name and question01, so the other texts must come from the base poll.
        /// </summary>
        private Poll NewPoll(string _name)
        {
            Poll poll = new Poll { name = _name, pollText = "Please tell us", question01 = "How fast were we?", questionComment = "Anything else?" };
            polls.SavePoll(poll);
            return poll;
        }

        /// <summary>
        /// An answer to question 1 whose Value is its sort order as text. _parent links a
        /// translated answer to the base answer it translates.
        /// </summary>
        private PollAnswer NewAnswer(Poll _poll, string _text, int _sortOrder, PollAnswer _parent)
        {
            PollAnswer answer = new PollAnswer { poll = _poll, questionNo = 1, text = _text, Value = _sortOrder.ToString(), SortOrder = _sortOrder, parentPollAnswer = _parent };
            polls.SavePollAnswer(answer);
            return answer;
        }

        /// <summary>
        /// A translation of the poll into the locale with one translated answer.
        /// </summary>
        private Poll Translate(Poll _poll, Locale _locale, PollAnswer _answer, string _answerText)
        {
            // Gets the poll's translation into the locale, or creates one if none exists yet.
            Poll translation = polls.GetLocalizedPollOrCreateIt(_locale, _poll);
            translation.name = "Umfrage";
            translation.question01 = "Wie schnell waren wir?";
            polls.SavePoll(translation);
            // The translated answer gets sort order 0 and the base answer as its parent.
            NewAnswer(translation, _answerText, 0, _answer);
            return translation;
        }

        [Fact]
        public void J18_APollIsTranslatedMadeActiveAndAnsweredForACase()
        {
            MailArea area = new MailArea(fixture);
            Locale german = area.NewLocale("de");
            Poll poll = NewPoll("Satisfaction");
            PollAnswer fast = NewAnswer(poll, "fast", 1, null);
            PollAnswer slow = NewAnswer(poll, "slow", 2, null);
            Poll translation = Translate(poll, german, fast, "schnell");
            // Only the base poll is made active; asked in German, the active poll is expected to
            // be its translation.
            polls.SetActivePoll(poll);

            Poll active = polls.GetCurrentActivePollByLocale(german);
            Assert.Equal(translation.Id, active.Id);
            Assert.Equal("Wie schnell waren wir?", active.question01);
            // pollText was not translated, so it comes from the base poll.
            Assert.Equal("Please tell us", active.pollText);
            // In German, question 1 gives the translated "schnell" and the base "slow", which has
            // no translation. The base poll gives both base texts.
            Assert.Equal(new[] { "schnell", "slow" }, polls.GetLocalizedPollAnswersForQuestionWithFallbackToDefaultAnswer(active, 1).Cast<PollAnswer>().Select(_answer => _answer.text).ToArray());
            Assert.Equal(new[] { "fast", "slow" }, polls.GetLocalizedPollAnswersForQuestionWithFallbackToDefaultAnswer(poll, 1).Cast<PollAnswer>().Select(_answer => _answer.text).ToArray());

            string recipient = UserArea.Unique("quality") + "@example.org";
            // The category's escalation level 1 recipients receive the completed-poll mail; the
            // list is separated by semicolons.
            area.Category.escalationLevel1RecipientList = recipient + ";";
            fixture.Get<ISupportCategoryManager>("supportCategoryManager").SaveCategory(area.Category, null, null);
            // The subject of the completed-poll mail carries the case id and the text of answer 1.
            area.NewTemplate("incident.poll.completed", "Poll on case [DATA:supportCase.boSupportCaseId]: [DATA:answer01.text]", "[DATA:comment]", true, area.Locale);
            Customer customer = area.NewCustomer("Lind");
            // The unique poll identification parameter is what later ties the case poll to this
            // case.
            Case supportCase = new Case { problemTitle = "Printer jammed", customer = customer, supportCategory = area.Category, supportLocale = area.Locale, user = area.Agent,
                                          pollIdentificationParameter = Guid.NewGuid().ToString() };
            fixture.Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(supportCase);
            Customer associate = area.NewCustomer("Berg");
            supportCase.customerAssociate = associate;
            // With mode CustomerAndAssociate, SendPollMail set and survey mails switched on for
            // the category, the survey mail is expected to reach the associate.
            supportCase.communicationMode = CaseCommunicationMode.CustomerAndAssociate;
            supportCase.SendPollMail = 1;
            area.Category.sendSurveyEmailNotifications = true;
            area.NewTemplate("incident.poll", "Survey", "[DATA:pollIdentificationParameter]", false, area.Locale);
            fixture.Get<ICommunicationManager>("communicationManager").SendNotificationToCustomerAboutSurvey(supportCase);
            Assert.Equal("Survey", MailArea.Subject(MailServer.Received(associate.email).Single()));
            // The case poll refers to its case only through a new Case that carries the
            // identification parameter. Saving is expected to resolve it to the stored case.
            CasePoll casePoll = new CasePoll { poll = poll, supportCase = new Case { pollIdentificationParameter = supportCase.pollIdentificationParameter }, answer01 = slow, comment = "Too slow" };

            fixture.Get<IPollWorkflowManager>("pollWorkflowManager").SaveCasePoll(casePoll);

            Assert.Equal(supportCase.Id, casePoll.supportCase.Id);
            // Once the poll is answered, the case's identification parameter is emptied.
            Assert.Equal(string.Empty, fixture.Get<ICaseManager>("caseManager").GetCaseById(supportCase.Id).pollIdentificationParameter);
            Assert.Equal(casePoll.Id, polls.GetCasePollsByCase(supportCase).Cast<CasePoll>().Single().Id);
            // Answer 1 is "slow", so the subject ends in ": slow".
            Assert.Equal("Poll on case " + supportCase.boSupportCaseId + ": slow", MailArea.Subject(MailServer.Received(recipient).Single()));
            // Raw export for the category, covering an hour either side of now and sorted by
            // creation date ascending.
            DataRow exported = polls.GetRawDataExport(area.Category, new ArrayList { area.Category }, false, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1), "dateCreated", "ASC", area.Mandator)
                                    .Rows.Cast<DataRow>().Single();
            Assert.Equal(supportCase.boSupportCaseId, exported["boSupportCaseId"]);
            Assert.Equal("Satisfaction", exported["pollName"]);
            Assert.Equal("slow", exported["answer01"]);
            // value01 is the answer's Value, which here is its sort order, 2.
            Assert.Equal("2", exported["value01"]);
            Assert.Equal("Too slow", exported["comment"]);
        }

        [Fact]
        public void OnlyOnePollOfAMandatorIsActiveAndWithoutActivePollAnEmptyPollIsReturned()
        {
            MailArea area = new MailArea(fixture);
            // With no active poll, an unsaved empty poll is returned rather than null.
            Assert.False(polls.GetCurrentActivePollByLocale(area.Locale).isPersistent());
            Poll first = NewPoll("First"), second = NewPoll("Second");

            // Activating the second poll deactivates the first.
            polls.SetActivePoll(first);
            polls.SetActivePoll(second);

            Assert.False(polls.GetPollById(first.Id).isActive);
            Assert.Equal(second.Id, polls.GetCurrentActivePollByLocale(area.Locale).Id);
            // The list holds exactly this mandator's two polls, by name descending.
            Assert.Equal(new[] { "Second", "First" }, polls.GetAllUnlocalizedPolls("name", "DESC").Cast<Poll>().Select(_poll => _poll.name).ToArray());
        }

        [Fact]
        public void ACasePollIsShownInTheReadersLanguageWithUntranslatedTextsFromTheBasePoll()
        {
            MailArea area = new MailArea(fixture);
            Locale german = area.NewLocale("de"), french = area.NewLocale("fr");
            Poll poll = NewPoll("Satisfaction");
            PollAnswer fast = NewAnswer(poll, "fast", 1, null), slow = NewAnswer(poll, "slow", 2, null);
            Poll translation = Translate(poll, german, fast, "schnell");
            // A translation of "slow" whose text is a single space.
            NewAnswer(translation, " ", 0, slow);

            // answer02 is expected to stay the base "slow" answer, so the blank translation is
            // treated as missing.
            CasePoll shown = polls.GetLocalizedCasePoll(german, new CasePoll { poll = poll, answer01 = fast, answer02 = slow });

            Assert.Equal(translation.Id, shown.poll.Id);
            Assert.Equal("Please tell us", shown.poll.pollText);
            Assert.Equal("schnell", shown.answer01.text);
            Assert.Equal(slow.Id, shown.answer02.Id);
            // There is no French translation, so the base poll comes back even when asked from the
            // German translation.
            Assert.Equal(poll.Id, polls.GetLocalizedPollWithFallbackToDefault(french, translation).Id);
            DataTable answers = polls.SearchPollAnswersWithTranslationByQuestionNumber(poll, german, 1);
            // The search still lists each translation text, including the blank one.
            Assert.Equal(new object[] { "schnell", " " }, answers.Rows.Cast<DataRow>().Select(_row => _row["translationText"]).ToArray());
        }

        [Fact]
        public void DeletingABasePollDeletesItsTranslationsAndAllAnswers()
        {
            MailArea area = new MailArea(fixture);
            Poll poll = NewPoll("Gone");
            PollAnswer fast = NewAnswer(poll, "fast", 1, null);
            Poll translation = Translate(poll, area.NewLocale("de"), fast, "schnell");

            // Deleting the base poll removes its translation and its answers too, and their
            // lookups then throw EmptyResultDataAccessException.
            polls.DeletePoll(poll);

            Assert.Throws<EmptyResultDataAccessException>(() => polls.GetPollById(translation.Id));
            Assert.Throws<EmptyResultDataAccessException>(() => polls.GetPollAnswerById(fast.Id));
            // No base poll is left in this mandator.
            Assert.Empty(polls.GetAllUnlocalizedPolls("name", "ASC"));
        }
    }
}

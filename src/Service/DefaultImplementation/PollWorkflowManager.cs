/*
 * Stores a customer's answer to a case poll and then notifies about it. On the first save of a
 * poll, the incoming supportCase is used only for its poll identification parameter. The real case
 * is loaded by that parameter, the parameter is cleared on it and the case is saved, all in the
 * same transaction as the poll. Notification comes last, and any exception from it is only logged,
 * so a mail problem does not undo the stored poll.
 */
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Dao;
using Spring.Transaction.Interceptor;
using log4net;
using System;

namespace CalsaVel.Service.DefaultImplementation
{
    public class PollWorkflowManager : IPollWorkflowManager
    {
        #region Properties

        private ICaseManager caseManager;
        public ICaseManager CaseManager
        {
            set { caseManager = value; }
        }

        private ICaseWorkflowManager caseWorkflowManager;
        public ICaseWorkflowManager CaseWorkflowManager
        {
            set { caseWorkflowManager = value; }
        }

        private ICommunicationManager communicationManager;
        public ICommunicationManager CommunicationManager
        {
            set { communicationManager = value; }
        }

        private IPollManager pollManager;
        public IPollManager PollManager
        {
            set { pollManager = value; }
        }
        #endregion

        /// <summary>
        /// The case update and the poll save commit or roll back together.
        /// </summary>
        [Transaction]
        public void SaveCasePoll(CasePoll _casePoll)
        {
            // The lookup and clearing happen only for a new poll; saving an already persisted poll
            // goes straight to storing it.
            if (!_casePoll.isPersistent())
            {
                _casePoll.dateCreated = DateTime.UtcNow;

                // The placeholder case from the caller is replaced by the loaded case.
                _casePoll.supportCase = caseManager.GetCaseByPollIdentificationParameter(_casePoll.supportCase.pollIdentificationParameter);
                // Cleared to an empty string, not null.
                _casePoll.supportCase.pollIdentificationParameter = string.Empty;

                caseWorkflowManager.SaveCase(_casePoll.supportCase);
            }

            pollManager.SaveCasePoll(_casePoll);

            // Catches every exception type, so the method returns normally even when sending
            // fails, and the transaction is not rolled back by it.
            try
            {
                communicationManager.SendNotificationAboutCasePoll(_casePoll);
            }
            catch (Exception _exp)
            {
                log.Error(_exp.Message, _exp);
            }
        }

        private ILog log = LogManager.GetLogger(typeof(PollWorkflowManager));
    }
}

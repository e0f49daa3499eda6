/*
 * Declares the problem workflow: available follow-up actions, saving with a case note, and
 * closing, rejecting, suspending, resuming, reopening and deleting problems. It also covers adding
 * notes by problem id and pushing a user's problems back to the pool.
 */
using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;

namespace CalsaVel.Service
{
    public interface IProblemWorkflowManager
    {
        IList GetFollowUpActions(Problem _problem, bool _openReadOnly, bool _currentProblemHasCIs);
        void SaveProblemAndCaseNote(Problem _problem, CaseNote _caseNote);
      
        void CloseProblem(Problem _problem, string _historyEntryReason);

        void RejectProblem(Problem _problem, string _reason);

        /// <summary>
        /// Takes case type BO ids as a string array, the calling case, a history reason for
        /// associated cases, and custom attributes as an untyped IList.
        /// </summary>
        void SaveProblemWorkflow(Problem _problem, string[] _caseTypeBoIds, Case _callerCase, string _associatedCaseMessagedHistoryEntryReason, IList _customAttributes);

        void DeleteProblem(Problem _problem);

        /// <summary>
        /// Every ticket field arrives as a string, and a log4net ILog is passed in for logging; the
        /// result is a string.
        /// </summary>
        string UpdateTicket(String Reference_Key, String TK_Case_ID, String externalTicketId2, String TH_Action_Log, String TK_Status, String RI_Flag_Notification, String G_Priority, String SY_Last_Modified_Date, ILog log);

        void ResumeProblem(Problem _currentProblem);
        void SuspendProblem(Problem _currentProblem);
        void ReopenProblem(Problem _currentProblem);

        void AddCaseNoteToProblem(long _problemId, CaseNote _note);

        void PushProblemsBackToPoolForUser(User _user);
    }
}

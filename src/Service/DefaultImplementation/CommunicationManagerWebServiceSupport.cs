using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;
using log4net;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Hands tickets to the external ticket service at the ExternalTicketService.url setting: a
    /// form POST to "/create" answers with the new ticket's id, one to "/update" adds a note to an
    /// existing ticket. Reference_Key carries the id of the local object, TK_Case_ID the external
    /// ticket id and TH_Action_Log the note text, as in the updates that come back
    /// (ProblemWorkflowManager.UpdateTicket). Transport and HTTP errors are thrown to the caller.
    /// </summary>
    public class CommunicationManagerWebServiceSupport : ICommunicationManagerWebServiceSupport
    {
        private static ILog log = LogManager.GetLogger(typeof(CommunicationManagerWebServiceSupport));

        public void CreateTicketFromForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(ForwardScheduleOfChanges _forwardScheduleOfChanges, IList _tasks)
        {
            NameValueCollection fields = new NameValueCollection();
            fields["Reference_Key"] = _forwardScheduleOfChanges.Id.ToString();
            fields["Source"] = "ForwardScheduleOfChanges";
            fields["Summary"] = _forwardScheduleOfChanges.title;
            fields["Description"] = _forwardScheduleOfChanges.description;
            string externalTicketId = Post("create", fields);

            foreach (Task task in _tasks)
            {
                task.externalTicketId = externalTicketId;
            }
        }

        public string CreateTicketFromProblemNoteAndReturnExternalTicketId(Problem _currentProblem, CaseNote _currentNote)
        {
            NameValueCollection fields = new NameValueCollection();
            fields["Reference_Key"] = _currentProblem.Id.ToString();
            fields["Source"] = "Problem";
            fields["Summary"] = _currentProblem.problemTitle;
            fields["Description"] = _currentProblem.problemDescription;
            fields["TH_Action_Log"] = _currentNote.noteText;
            return Post("create", fields);
        }

        /// <summary>
        /// A problem without an external ticket id has no ticket to update, so nothing is sent.
        /// </summary>
        public void UpdateTicketFromProblemNote(Problem _currentProblem, CaseNote _currentNote)
        {
            if (string.IsNullOrEmpty(_currentProblem.ExternalTicketId))
            {
                return;
            }
            NameValueCollection fields = new NameValueCollection();
            fields["TK_Case_ID"] = _currentProblem.ExternalTicketId;
            fields["Reference_Key"] = _currentProblem.Id.ToString();
            fields["TH_Action_Log"] = _currentNote.noteText;
            Post("update", fields);
        }

        /// <summary>
        /// Posts the fields to the operation and returns the answer's text, trimmed.
        /// </summary>
        private string Post(string _operation, NameValueCollection _fields)
        {
            string url = ConfigurationManager.AppSettings["ExternalTicketService.url"] + "/" + _operation;
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                string answer = Encoding.UTF8.GetString(client.UploadValues(url, "POST", _fields)).Trim();
                log.InfoFormat("External ticket service {0} for Reference_Key {1} answered '{2}'", _operation, _fields["Reference_Key"], answer);
                return answer;
            }
        }
    }
}

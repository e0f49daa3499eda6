/*
 * Three ticket operations: two create external tickets and one updates an existing ticket from a
 * problem note.
 */
using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{

    /// <summary>
    /// <para>Communication manager for web service ticket transfers.</para>
    /// </summary>
    public interface ICommunicationManagerWebServiceSupport
    {
        void CreateTicketFromForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(
            ForwardScheduleOfChanges _forwardScheduleOfChanges, IList _tasks);

        /// <summary>
        /// Here the external ticket id is returned to the caller instead of being stored on tasks.
        /// </summary>
        String CreateTicketFromProblemNoteAndReturnExternalTicketId(Problem _currentProblem, CaseNote _currentNote);

        void UpdateTicketFromProblemNote(Problem _currentProblem, CaseNote _currentNote);
    }
}

/*
 * Declares the transaction queue: case items are enqueued with a remote incident relation and a
 * user, then read back in batches.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface ITransactionQueueManager
    {
        TransactionQueueElement GetTransactionQueueElement(long _id);
        /// <summary>
        /// _numberElements limits the batch; _excludes lists elements to leave out.
        /// </summary>
        IList GetOutstandingTransactions(int _numberElements, IList _excludes);
        void SaveTransactionQueueElement(TransactionQueueElement _transactionQueueElement);
        /// <summary>
        /// One overload per item kind: case, note, solution or attachment.
        /// </summary>
        void AddElementToQueue(Case _case, RemoteIncidentRelation _remoteIncidentRelation, User _user);
        void AddElementToQueue(CaseNote _caseNote, RemoteIncidentRelation _remoteIncidentRelation, User _user);
        void AddElementToQueue(CaseSolution _caseSolution, RemoteIncidentRelation _remoteIncidentRelation, User _user);
        void AddElementToQueue(CaseAttachment _caseAttachment, RemoteIncidentRelation _remoteIncidentRelation, User _user);
        DataTable GetTransactionsForCourseOfSolution(Case _currentCase);
    }
}

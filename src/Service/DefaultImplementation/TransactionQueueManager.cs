/*
 * Queues case content tied to a remote incident relation and reads queued transactions back
 * through an injected DAO. The four AddElementToQueue overloads build a TransactionQueueElement
 * the same way, differing only in whose Id fills ContentId and which ContentType code is set. A
 * queued element records the content's id, kind, UTC creation time, relation and creating user.
 * Outstanding elements are fetched in batches with an exclusion list.
 */
using System;
using System.Data;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;
using log4net;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
	public class TransactionQueueManager : ITransactionQueueManager
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(TransactionQueueManager));

		private ITransactionQueueElementDAO transactionQueueElementDAO;

		public ITransactionQueueElementDAO TransactionQueueElementDAO
		{
			set{ transactionQueueElementDAO = value; }
		}

		public TransactionQueueElement GetTransactionQueueElement(long _id)
		{
			return transactionQueueElementDAO.LoadById(_id);
		}

		/// <summary>
		/// Passes the batch size and the list of elements to exclude to the DAO, which selects the
		/// outstanding ones.
		/// </summary>
		public IList GetOutstandingTransactions(int _numberElements, IList _excludes)
		{
			return transactionQueueElementDAO.LoadOutStandingTransactions(_numberElements, _excludes);
		}

		/// <summary>
		/// Every AddElementToQueue overload stores its newly built element through this method.
		/// </summary>
		public void SaveTransactionQueueElement(TransactionQueueElement _transactionQueueElement)
		{
			transactionQueueElementDAO.Save(_transactionQueueElement);
		}

		public void AddElementToQueue(Case _case, RemoteIncidentRelation _remoteIncidentRelation, User _user)
		{
			// The content must already have an Id, since only the Id is stored; ContentType 4
			// separates this overload's case content from the notes, attachments and solutions
			// queued by the others.
			TransactionQueueElement transactionElement = new TransactionQueueElement();
			transactionElement.ContentId = _case.Id;
			transactionElement.ContentType = 4;
			// The creation time is taken in UTC at queueing, not from the content.
			transactionElement.DateCreated = DateTime.UtcNow;
			transactionElement.RemoteIncidentRelation = _remoteIncidentRelation;
			transactionElement.CreatedByUser = _user;
			SaveTransactionQueueElement(transactionElement);
		}

		public void AddElementToQueue(CaseNote _caseNote, RemoteIncidentRelation _remoteIncidentRelation, User _user)
		{
			TransactionQueueElement transactionElement = new TransactionQueueElement();
			transactionElement.ContentId = _caseNote.Id;
			transactionElement.ContentType = 1;
			transactionElement.DateCreated = DateTime.UtcNow;
			transactionElement.RemoteIncidentRelation = _remoteIncidentRelation;
			transactionElement.CreatedByUser = _user;
			SaveTransactionQueueElement(transactionElement);
		}

		public void AddElementToQueue(CaseSolution _caseSolution, RemoteIncidentRelation _remoteIncidentRelation, User _user)
		{
			TransactionQueueElement transactionElement = new TransactionQueueElement();
			transactionElement.ContentId = _caseSolution.Id;
			transactionElement.ContentType = 3;
			transactionElement.DateCreated = DateTime.UtcNow;
			transactionElement.RemoteIncidentRelation = _remoteIncidentRelation;
			transactionElement.CreatedByUser = _user;
			SaveTransactionQueueElement(transactionElement);
		}

		public void AddElementToQueue(CaseAttachment _caseAttachment, RemoteIncidentRelation _remoteIncidentRelation, User _user)
		{
			TransactionQueueElement transactionElement = new TransactionQueueElement();
			transactionElement.ContentId = _caseAttachment.Id;
			transactionElement.ContentType = 2;
			transactionElement.DateCreated = DateTime.UtcNow;
			transactionElement.RemoteIncidentRelation = _remoteIncidentRelation;
			transactionElement.CreatedByUser = _user;
			SaveTransactionQueueElement(transactionElement);
		}
		
		/// <summary>
		/// Returns the DAO's rows for the case unchanged.
		/// </summary>
		public DataTable GetTransactionsForCourseOfSolution(Case _currentCase)
		{
			DataTable transactions = transactionQueueElementDAO.LoadTransactionsForCourseOfSolution(_currentCase);
			return transactions;
		}
	}
}

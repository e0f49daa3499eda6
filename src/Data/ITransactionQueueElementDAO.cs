using System.Data;
using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface to load transactionQueue objects from storage
	/// </summary>
	public interface ITransactionQueueElementDAO
	{
		/// <summary>
		/// Load Class with given Id
		/// </summary>
		/// <param name="_id">Id of the Element</param>
		/// <returns> TransactionQueueElement </returns>
		TransactionQueueElement LoadById(long _id);

		/// <summary>
		/// Loads outstanding transactions
		/// </summary>
		/// <param name="_numberElements">Number of elements to fetch</param>
		/// <param name="_excludes">elements to exclude</param>
		/// <returns> IList </returns>
		IList LoadOutStandingTransactions(int _numberElements, IList _excludes);

		/// <summary>
		/// Saves a new element or an updated element
		/// </summary>
		/// <param name="_queueElement">TransactionQueueElement</param>
		void Save(TransactionQueueElement _queueElement);

		/// <summary>
		/// Loads all transactions to send a new course of solution item
		/// </summary>
		/// <param name="_case">Case that should be sent</param>
		/// <returns>DataTable</returns>
		DataTable LoadTransactionsForCourseOfSolution(Case _case);
	}
}

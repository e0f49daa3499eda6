using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The content of an element is, by its content type, a case (4), a case note (1), a case
    /// solution (3) or a case attachment (2).
    /// </summary>
    public class TransactionQueueElementDAO : AbstractDAO, ITransactionQueueElementDAO
    {
        public TransactionQueueElement LoadById(long _id)
        {
            return LoadById<TransactionQueueElement>(_id);
        }

        /// <summary>
        /// The pending elements, oldest first, other than the excluded ones (elements or ids); a
        /// number of 0 or less does not limit.
        /// </summary>
        public IList LoadOutStandingTransactions(int _numberElements, IList _excludes)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("transactionStatus = " + filter.P(TransactionStatus.Pending));
            if (_excludes != null && _excludes.Count > 0) filter.Add("NOT (tbTransactionQueue_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_excludes)) + "))");
            string sql = "SELECT * FROM tbTransactionQueue" + filter.Where + " ORDER BY dateCreated, tbTransactionQueue_ID";
            if (_numberElements > 0) sql += " LIMIT " + filter.P(_numberElements);
            return LoadCollection<TransactionQueueElement>(sql, filter.Values);
        }

        public void Save(TransactionQueueElement _queueElement)
        {
            SaveObject(_queueElement);
        }

        /// <summary>
        /// The columns of tbTransactionQueue for the elements of the case and of its notes,
        /// solutions and attachments, oldest first.
        /// </summary>
        public DataTable LoadTransactionsForCourseOfSolution(Case _case)
        {
            return Query("SELECT q.* FROM tbTransactionQueue q WHERE (q.contentType = 4 AND q.contentID = @p0)"
                         + " OR (q.contentType = 1 AND q.contentID IN (SELECT tbCaseNote_ID FROM tbCaseNote WHERE tbSupportCase_ID = @p0))"
                         + " OR (q.contentType = 3 AND q.contentID IN (SELECT tbCaseSolution_ID FROM tbCaseSolution WHERE tbSupportCase_ID = @p0))"
                         + " OR (q.contentType = 2 AND q.contentID IN (SELECT tbCaseAttachment_ID FROM tbCaseAttachment WHERE tbSupportCase_ID = @p0))"
                         + " ORDER BY q.dateCreated, q.tbTransactionQueue_ID", _case);
        }
    }
}

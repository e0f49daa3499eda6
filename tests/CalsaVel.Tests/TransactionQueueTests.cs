/*
 * Exercises the transaction queue through the manager fetched from the shared context fixture.
 * Each test queues elements, reads them back as rows for one case, turns each row into an element
 * by its queue id, and then checks the outstanding list. The first test covers a case and a note.
 * The second queues the same case twice to check exclusions and the count limit. Both tests end by
 * saving their elements as sent.
 */
using System.Collections;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Service;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J26: a case and one of its notes queued for sending. The queue is shared, so each test marks
    /// its elements as sent at the end.
    /// </summary>
    [Collection("context")]
    public class TransactionQueueTests
    {
        private readonly ContextFixture fixture;
        private readonly ITransactionQueueManager queue;

        public TransactionQueueTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            queue = _fixture.Get<ITransactionQueueManager>("transactionQueueManager");
        }

        /// <summary>
        /// Turns an untyped list of queue elements into their ids so assertions can compare
        /// numbers; any entry that is not a TransactionQueueElement makes Cast throw.
        /// </summary>
        private static long[] Ids(IList _elements)
        {
            return _elements.Cast<TransactionQueueElement>().Select(_element => _element.Id).ToArray();
        }

        [Fact]
        public void J26_ElementsAreQueuedAndTheOutstandingOnesRead()
        {
            MailArea area = new MailArea(fixture);
            Case supportCase = area.NewCase("Queued", area.NewCustomer("Lind"));
            area.NewTemplate("incident.comment.internal", "Note on case [DATA:supportCase.boSupportCaseId]", "[DATA:noteText]", true, area.Locale);
            CaseNote note = new CaseNote { supportCase = supportCase, noteText = "Queued note", user = area.Agent };
            fixture.Get<ICaseNoteManager>("caseNoteManager").SaveCaseNote(note);

            queue.AddElementToQueue(supportCase, null, area.Agent);
            queue.AddElementToQueue(note, null, area.Agent);

            // The assertion below fixes the row order: index 0 is the case (content type 4) and
            // index 1 is the note (content type 1), matching the order they were queued.
            DataRow[] ofCase = queue.GetTransactionsForCourseOfSolution(supportCase).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { 4, 1 }, ofCase.Select(_row => (int)_row["contentType"]).ToArray());
            TransactionQueueElement caseElement = queue.GetTransactionQueueElement((long)ofCase[0]["tbTransactionQueue_ID"]);
            TransactionQueueElement noteElement = queue.GetTransactionQueueElement((long)ofCase[1]["tbTransactionQueue_ID"]);
            Assert.Equal(supportCase.Id, caseElement.ContentId);
            Assert.Equal(note.Id, noteElement.ContentId);
            Assert.Equal(area.Agent.Id, caseElement.CreatedByUser.Id);
            Assert.Equal(TransactionStatus.Pending, caseElement.TransactionStatus);

            // A count of 0 with no exclusions reads the outstanding elements; other pending
            // elements may be present too, so only containment is checked.
            long[] outstanding = Ids(queue.GetOutstandingTransactions(0, null));
            Assert.Contains(caseElement.Id, outstanding);
            Assert.Contains(noteElement.Id, outstanding);

            // Saving both as sent checks that they leave the outstanding list and keeps them out
            // of later reads.
            caseElement.TransactionStatus = TransactionStatus.Sent;
            noteElement.TransactionStatus = TransactionStatus.Sent;
            queue.SaveTransactionQueueElement(caseElement);
            queue.SaveTransactionQueueElement(noteElement);
            Assert.DoesNotContain(caseElement.Id, Ids(queue.GetOutstandingTransactions(0, null)));
        }

        [Fact]
        public void ExcludedElementsAreLeftOutAndTheNumberLimitsTheOutstandingOnes()
        {
            MailArea area = new MailArea(fixture);
            Case supportCase = area.NewCase("Queued", area.NewCustomer("Lind"));
            queue.AddElementToQueue(supportCase, null, area.Agent);
            queue.AddElementToQueue(supportCase, null, area.Agent);
            // Queuing one case twice gives two separate elements, so this array holds two entries
            // in the order the rows return them.
            TransactionQueueElement[] mine = queue.GetTransactionsForCourseOfSolution(supportCase).Rows.Cast<DataRow>()
                                                  .Select(_row => queue.GetTransactionQueueElement((long)_row["tbTransactionQueue_ID"])).ToArray();

            // The exclusion list takes the element object here but only the id on the next line;
            // either form is expected to leave that element out.
            long[] withoutFirst = Ids(queue.GetOutstandingTransactions(0, new ArrayList { mine[0] }));
            long[] withoutSecond = Ids(queue.GetOutstandingTransactions(0, new ArrayList { mine[1].Id }));

            Assert.DoesNotContain(mine[0].Id, withoutFirst);
            Assert.Contains(mine[1].Id, withoutFirst);
            Assert.DoesNotContain(mine[1].Id, withoutSecond);
            // A count of 1 caps the read at a single element, whichever one is outstanding.
            Assert.Single(queue.GetOutstandingTransactions(1, null));
            foreach (TransactionQueueElement element in mine)
            {
                element.TransactionStatus = TransactionStatus.Sent;
                queue.SaveTransactionQueueElement(element);
            }
        }
    }
}

/*
 * Integration tests for knowledge base articles, run against services resolved by name from the
 * shared context fixture. Each test builds its own data through the NewArticle and NewAttachment
 * helpers, which save at once, so every assertion reads back stored state. The tests cover
 * publishing, history entries, attachment filtering and private visibility, search filters,
 * workflow actions for given rights, and cascading deletes. Titles and category ids are made
 * unique so searches and lists only see rows created by the running test.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using CalsaVel.Domain;
using CalsaVel.Service;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J6: knowledge base articles, their workflow, attachments, history and links to cases.
    /// </summary>
    [Collection("context")]
    public class KnowledgeBaseTests
    {
        /// <summary>
        /// Rights handed to the ChangeArea for every test, so the default user may create, publish,
        /// reject, delete, close and see private attachments; tests narrow them later with ActAs.
        /// </summary>
        private static readonly string[] editor = { "KBA.Create", "KBA.Edit", "KBA.Publish", "KBA.Reject", "KBA.Delete", "KBA.Close", "KBA.Attachment.Display.Private" };
        private readonly ChangeArea area;
        private readonly IKnowledgeBaseArticleManager articles;
        private readonly IKnowledgeBaseArticleWorkflowManager workflow;

        public KnowledgeBaseTests(ContextFixture _fixture)
        {
            // The area is built first because the managers below are taken from it, and the
            // helpers later use its Manager and Mandator as owner and tenant.
            area = new ChangeArea(_fixture, editor);
            articles = area.Get<IKnowledgeBaseArticleManager>("knowledgeBaseArticleManager");
            workflow = area.Get<IKnowledgeBaseArticleWorkflowManager>("knowledgeBaseArticleWorkflowManager");
        }

        /// <summary>
        /// Saves a new Proposed article owned by the area's manager and mandator, so callers get an
        /// article with an Id and a known starting status.
        /// </summary>
        private KnowledgeBaseArticle NewArticle(string _title, string _discriminator, bool _isPrivate)
        {
            KnowledgeBaseArticle article = new KnowledgeBaseArticle
            {
                title = _title, discriminator = _discriminator, isPrivate = _isPrivate, keywords = "printer", problem = "It jams", solution = "Open the tray",
                status = KnowledgeBaseArticleStatus.Proposed, user = area.Manager, mandator = area.Mandator
            };
            articles.SaveKnowledgeBaseArticle(article);
            return article;
        }

        /// <summary>
        /// Registers a one-off attachment filter and then saves a small text attachment; whether
        /// the save succeeds depends on the _isAllowed flag given to that filter.
        /// </summary>
        private KnowledgeBaseAttachment NewAttachment(KnowledgeBaseArticle _article, bool _isAllowed, bool _isPrivate)
        {
            // A "N" Guid has 32 hex digits, so the first 10 give an extension that no other test's
            // filter shares, and the filter entry decides alone for this file.
            string extension = ".x" + Guid.NewGuid().ToString("N").Substring(0, 10);
            area.Get<IAttachmentFilterManager>("attachmentFilterManager").SaveAttachmentFilter(new AttachmentFilter { extension = extension, isAllowed = _isAllowed });
            byte[] content = Encoding.UTF8.GetBytes("Open the tray first");
            KnowledgeBaseAttachment attachment = new KnowledgeBaseAttachment
            {
                knowledgeBaseArticle = _article, filename = "howto" + extension, title = "How to", content = content, size = content.Length, contentType = "text/plain",
                isPrivate = _isPrivate, user = area.Manager, dateCreated = DateTime.UtcNow
            };
            area.Get<IKnowledgeBaseAttachmentManager>("knowledgeBaseAttachmentManager").SaveKnowledgeBaseAttachment(attachment);
            return attachment;
        }

        /// <summary>
        /// Search with an empty type, no further filters, title order ascending and the area's
        /// mandator; only the expression, status and private flag vary.
        /// </summary>
        private DataTable Search(string _expression, int _status, bool _showPrivate)
        {
            return articles.SearchKnowledgeBaseArticles(_expression, _status, string.Empty, null, null, null, _showPrivate, true, null, "title", "ASC", area.Mandator);
        }

        [Fact]
        public void J6_AnArticleIsWrittenPublishedGivenAHistoryAndFound()
        {
            // A unique title keeps the later search to this article alone, so the expected result
            // can be exactly one Id.
            string title = UserArea.Unique("Printer ");
            KnowledgeBaseArticle article = NewArticle(title, KnowledgeBaseArticleType.KBA, false);
            // A fresh Proposed article must offer publishing to a user holding KBA.Publish.
            Assert.Contains("PublishKBA", workflow.GetFollowUpActions(article, false).Cast<string>());

            articles.ChangeKnowledgeBaseArticleStatus(article, KnowledgeBaseArticleStatus.Published);

            KnowledgeBaseArticle loaded = articles.GetKnowledgeBaseArticleById(article.Id);
            Assert.Equal(KnowledgeBaseArticleStatus.Published, loaded.status);
            // Once published, the same action is no longer offered.
            Assert.DoesNotContain("PublishKBA", workflow.GetFollowUpActions(loaded, false).Cast<string>());
            DataTable history = area.Get<IKnowledgeBaseArticleHistoryEntryAndUserListManager>("knowledgeBaseArticleHistoryEntryAndUserListManager")
                                    .GetKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(article);
            // History is ordered by creation date, so the creation entry comes first and the
            // status change second.
            Assert.Equal(new[] { "KnowledgeBaseArticleHistoryEntry.Created", "KnowledgeBaseArticleHistoryEntry.KBA.Status.Changed" },
                         history.Rows.Cast<DataRow>().Select(_row => (string)_row["field"]));
            // The status change is recorded with the change text "1", and the second row must name
            // the acting manager.
            Assert.Equal("1", history.Rows[1]["changeText"]);
            Assert.Equal(area.Manager.loginName, history.Rows[1]["loginName"]);
            Assert.Equal(new[] { article.Id }, Search(title, KnowledgeBaseArticleStatus.Published, false).Rows.Cast<DataRow>()
                                                   .Select(_row => Convert.ToInt64(_row["tbKnowledgeBaseArticle_ID"])));

            // An allowed, public attachment is given a non-empty business id on save, which is
            // then used to load it back with its content intact.
            KnowledgeBaseAttachment attachment = NewAttachment(article, true, false);
            Assert.NotEqual(string.Empty, attachment.boAttachmentId);
            KnowledgeBaseAttachment stored = area.Get<IKnowledgeBaseAttachmentManager>("knowledgeBaseAttachmentManager").GetKnowledgeBaseAttachmentByKnowledgeBaseArticleAndBOId(article, attachment.boAttachmentId);
            Assert.Equal("Open the tray first", Encoding.UTF8.GetString(stored.content));
            Case supportCase = area.Mail.NewCase(UserArea.Unique("Printer "), area.Mail.NewCustomer(UserArea.Unique("Customer")));
            ICaseAndKnowledgeBaseArticleRelationManager links = area.Get<ICaseAndKnowledgeBaseArticleRelationManager>("caseAndKnowledgeBaseArticleRelationManager");
            // The relation is added twice on purpose; the list below must still hold exactly one
            // row, so a duplicate link is not stored twice.
            links.AddCaseAndKnowledgeBaseArticleRelation(supportCase, article);
            links.AddCaseAndKnowledgeBaseArticleRelation(supportCase, article);
            DataTable found = area.Get<IProblemAndKnowledgeBaseArticleListManager>("problemAndKnowledgeBaseArticleListManager").GetProblemAndKnowledgeBaseArticleListByCase(supportCase);
            // Each row is flattened to its type and id, giving one "KBA" entry for the linked
            // article.
            Assert.Equal(new object[] { "KBA", article.Id }, found.Rows.Cast<DataRow>().SelectMany(_row => new[] { _row["type"], _row["id"] }));
        }

        [Fact]
        public void AttachmentsPassTheFilterPrivateOnesAreListedOnlyWithTheRight_DeletingAnArticleTakesAllItsRecordsAlong()
        {
            KnowledgeBaseArticle article = NewArticle(UserArea.Unique("D "), KnowledgeBaseArticleType.KBA, false);
            // An extension whose filter is not allowed makes the save throw
            // AttachmentInvalidException.
            Assert.Throws<AttachmentInvalidException>(() => NewAttachment(article, false, false));
            KnowledgeBaseAttachment open = NewAttachment(article, true, false);
            KnowledgeBaseAttachment hidden = NewAttachment(article, true, true);
            IKnowledgeBaseArticleAttachmentAndUserListManager list = area.Get<IKnowledgeBaseArticleAttachmentAndUserListManager>("knowledgeBaseArticleAttachmentAndUserListManager");
            // With the editor rights, which include showing private attachments, both attachments
            // are listed, ordered by their Id.
            Assert.Equal(new object[] { open.Id, hidden.Id }, IncidentArea.Column(list.GetKnowledgeBaseArticleAttachmentAndUserList(article, "tbKnowledgeBaseAttachment_ID", "ASC"), "tbKnowledgeBaseAttachment_ID").ToArray());
            // Acting with only KBA.Edit drops the private-display right, so the hidden attachment
            // disappears from the list.
            area.Users.ActAs(area.Manager, "KBA.Edit");
            Assert.Equal(new object[] { open.Id }, IncidentArea.Column(list.GetKnowledgeBaseArticleAttachmentAndUserList(article, "title", "ASC"), "tbKnowledgeBaseAttachment_ID").ToArray());
            area.Get<IKnowledgeBaseAttachmentManager>("knowledgeBaseAttachmentManager").DeleteKnowledgeBaseAttachment(open);
            // After the public one is deleted the list is empty, because the remaining attachment
            // is private.
            Assert.Empty(IncidentArea.Column(list.GetKnowledgeBaseArticleAttachmentAndUserList(article, "title", "ASC"), "tbKnowledgeBaseAttachment_ID"));
            DataRow deleted = area.Get<IKnowledgeBaseArticleHistoryEntryAndUserListManager>("knowledgeBaseArticleHistoryEntryAndUserListManager")
                                  .GetKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(article).Rows.Cast<DataRow>().Last();
            // Deleting an attachment writes a history entry that keeps the file name and the login
            // of the user who deleted it.
            Assert.Equal(new object[] { "KnowledgeBaseArticleHistoryEntry.Attachment.Deleted", open.filename, area.Manager.loginName }, new[] { deleted["field"], deleted["changeText"], deleted["loginName"] });

            Case supportCase = area.Mail.NewCase(UserArea.Unique("Fax "), area.Mail.NewCustomer(UserArea.Unique("Customer")));
            area.Get<ICaseAndKnowledgeBaseArticleRelationManager>("caseAndKnowledgeBaseArticleRelationManager").AddCaseAndKnowledgeBaseArticleRelation(supportCase, article);
            // Deleting the article must also take its attachments, history and case links along,
            // which the following assertions check one by one.
            articles.DeleteKnowledgeBaseArticle(article);
            // Lookups by the old Id throw EmptyResultDataAccessException rather than return null.
            Assert.Throws<EmptyResultDataAccessException>(() => articles.GetKnowledgeBaseArticleById(article.Id));
            Assert.Throws<EmptyResultDataAccessException>(() => area.Get<IKnowledgeBaseAttachmentManager>("knowledgeBaseAttachmentManager")
                                                                    .GetKnowledgeBaseAttachmentByKnowledgeBaseArticleAndBOId(article, hidden.boAttachmentId));
            Assert.Equal(0, area.Get<IKnowledgeBaseArticleHistoryEntryAndUserListManager>("knowledgeBaseArticleHistoryEntryAndUserListManager")
                                .GetKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(article).Rows.Count);
            Assert.Equal(0, area.Get<IProblemAndKnowledgeBaseArticleListManager>("problemAndKnowledgeBaseArticleListManager").GetProblemAndKnowledgeBaseArticleListByCase(supportCase).Rows.Count);
        }

        [Fact]
        public void TheStatusDeletedIsStoredOnlyForKnownErrors_AndOnlyAStatusChangeIsHistory()
        {
            KnowledgeBaseArticle article = NewArticle(UserArea.Unique("A "), KnowledgeBaseArticleType.KBA, false);
            KnowledgeBaseArticle knownError = NewArticle(UserArea.Unique("E "), KnowledgeBaseArticleType.KnownError, false);

            // Both articles receive the same status change, but only the known error keeps it.
            articles.ChangeKnowledgeBaseArticleStatus(article, KnowledgeBaseArticleStatus.Deleted);
            articles.ChangeKnowledgeBaseArticleStatus(knownError, KnowledgeBaseArticleStatus.Deleted);
            // A title change saved afterwards adds no history row, which the counts below rely on.
            knownError.title = knownError.title + " changed";
            articles.SaveKnowledgeBaseArticle(knownError);

            // The plain article stays Proposed and its history holds only the creation entry.
            Assert.Equal(KnowledgeBaseArticleStatus.Proposed, articles.GetKnowledgeBaseArticleById(article.Id).status);
            Assert.Equal(KnowledgeBaseArticleStatus.Deleted, articles.GetKnowledgeBaseArticleById(knownError.Id).status);
            IKnowledgeBaseArticleHistoryEntryAndUserListManager history = area.Get<IKnowledgeBaseArticleHistoryEntryAndUserListManager>("knowledgeBaseArticleHistoryEntryAndUserListManager");
            Assert.Equal(1, history.GetKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(article).Rows.Count);
            // The known error has two rows: creation plus the status change.
            Assert.Equal(2, history.GetKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(knownError).Rows.Count);
        }

        [Fact]
        public void TheSearchLeavesOutPrivateArticlesOtherStatusesAndOtherCategories()
        {
            string word = UserArea.Unique("Scanner");
            KnowledgeBaseArticle open = NewArticle(word + " open", KnowledgeBaseArticleType.KBA, false);
            KnowledgeBaseArticle hidden = NewArticle(word + " private", KnowledgeBaseArticleType.KBA, true);
            // Status Unknown applies no status filter, yet the private article is left out when
            // private ones are not shown.
            Assert.Equal(new[] { open.Id }, Search(word, KnowledgeBaseArticleStatus.Unknown, false).Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbKnowledgeBaseArticle_ID"])));
            // The upper-cased word still finds both articles, so matching ignores case.
            Assert.Equal(2, Search(word.ToUpper(), KnowledgeBaseArticleStatus.Unknown, true).Rows.Count);
            // Both articles are Proposed, so a Published filter finds nothing.
            Assert.Equal(0, Search(word, KnowledgeBaseArticleStatus.Published, true).Rows.Count);
            // A list holding only -1 as the fifth argument, with false as the eighth, yields no
            // rows.
            Assert.Equal(0, articles.SearchKnowledgeBaseArticles(word, KnowledgeBaseArticleStatus.Unknown, string.Empty, null, new ArrayList { -1L }, null, true, false, null, "title", "ASC", area.Mandator).Rows.Count);
            // Filtering on the KnownError type excludes these plain articles.
            Assert.Equal(0, articles.SearchKnowledgeBaseArticles(word, KnowledgeBaseArticleStatus.Unknown, KnowledgeBaseArticleType.KnownError, null, null, null, true, true, null, "title", "ASC", area.Mandator).Rows.Count);
            // A search under a new mandator sees no articles of the area's mandator.
            Assert.Equal(0, articles.SearchKnowledgeBaseArticles(word, KnowledgeBaseArticleStatus.Unknown, string.Empty, null, null, null, true, true, null, "title", "ASC", area.Users.NewMandator()).Rows.Count);
            // Sorted by title ascending, "open" precedes "private", so the private article is the
            // second row.
            Assert.Equal(hidden.Id, Convert.ToInt64(Search(word, KnowledgeBaseArticleStatus.Unknown, true).Rows[1]["tbKnowledgeBaseArticle_ID"]));
        }

        [Fact]
        public void TheWorkflowOffersOnlyWhatTheRightsAndTheStatusAllow()
        {
            KnowledgeBaseArticle article = NewArticle(UserArea.Unique("W "), KnowledgeBaseArticleType.KBA, true);
            // Without KBA.Edit.Private, editing a private article offers no save.
            Assert.DoesNotContain("SaveAction", workflow.GetFollowUpActions(article, true).Cast<string>());
            // A Proposed article with the editor rights offers five actions in this order.
            Assert.Equal(new[] { "CancelAction", "PublishKBA", "RejectKBA", "DeleteAction", "CloseAction" }, workflow.GetFollowUpActions(article, false).Cast<string>());
            article.status = KnowledgeBaseArticleStatus.Published;
            // Published drops publishing and deleting but keeps reject and close.
            Assert.Equal(new[] { "CancelAction", "RejectKBA", "CloseAction" }, workflow.GetFollowUpActions(article, false).Cast<string>());

            // With only KBA.Edit.Private the user may edit the private article, and in edit mode
            // save it; the other actions vanish.
            area.Users.ActAs(area.Manager, "KBA.Edit.Private");
            Assert.Equal(new[] { "CancelAction", "EditAction" }, workflow.GetFollowUpActions(article, false).Cast<string>());
            Assert.Equal(new[] { "CancelAction", "SaveAction" }, workflow.GetFollowUpActions(article, true).Cast<string>());
            // A null article yields just cancel.
            Assert.Equal(new[] { "CancelAction" }, workflow.GetFollowUpActions(null, false).Cast<string>());

            article.supportCategory = area.Mail.Category;
            article.status = KnowledgeBaseArticleStatus.Proposed;
            // With KBA.Search.AllCategories access to a categorised article depends on status:
            // denied while Proposed, granted once Published.
            area.Users.ActAs(area.Manager, "KBA.Search.AllCategories");
            Assert.False(workflow.checkIfAccessAllowed(article));
            article.status = KnowledgeBaseArticleStatus.Published;
            Assert.True(workflow.checkIfAccessAllowed(article));
            // With KBA.Search.Pending only, a Published article in a category is denied.
            area.Users.ActAs(area.Manager, "KBA.Search.Pending");
            Assert.False(workflow.checkIfAccessAllowed(article));
        }

        [Fact]
        public void ACategoryWithArticlesIsNotEmpty_MovingItsDataMovesTheArticlesAlong()
        {
            ISupportCategoryManager categories = area.Get<ISupportCategoryManager>("supportCategoryManager");
            SupportCategory source = new SupportCategory { boSupportCategoryId = UserArea.Unique("Cat"), mandator = area.Mandator };
            SupportCategory target = new SupportCategory { boSupportCategoryId = UserArea.Unique("Cat"), mandator = area.Mandator };
            // Both categories are stored before an article can refer to them.
            categories.SaveCategory(source, null, null);
            categories.SaveCategory(target, null, null);
            KnowledgeBaseArticle article = NewArticle(UserArea.Unique("Moved "), KnowledgeBaseArticleType.KBA, false);
            // The article is saved again so that the category link is stored and makes the source
            // non-empty.
            article.supportCategory = source;
            articles.SaveKnowledgeBaseArticle(article);
            Assert.False(categories.IsCategoryEmpty(source));

            // Deleting the source and moving its data reassigns the article, so the target is the
            // one that is now not empty.
            categories.DeleteCategoryAndMoveData(source, target);

            Assert.Equal(target.Id, articles.GetKnowledgeBaseArticleById(article.Id).supportCategory.Id);
            Assert.False(categories.IsCategoryEmpty(target));
        }
    }
}

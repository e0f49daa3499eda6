/*
 * Tests of the attachment services taken from the shared ContextFixture. Each test saves an allow
 * or deny filter for an extension of its own, saves attachments under a fresh AttachmentHeader
 * (or, in the last test, for a configuration item), and then reads them back through the managers
 * by header, business id and list. It checks that an extension filter rejects or passes a file,
 * that private attachments are left out of a list on request, that a sort string orders the list,
 * and that deleting removes the attachment. The Collection attribute places the class with the
 * other "context" test classes, so xUnit runs them one after another and they share the fixture.
 */
using System;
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
    /// J27: attachments under a header, checked against the attachment filters. The filters are
    /// global, so each test allows or denies only an extension of its own.
    /// </summary>
    [Collection("context")]
    public class AttachmentTests
    {
        private readonly IAttachmentManager attachments;
        private readonly IAttachmentHeaderManager headers;
        private readonly IAttachmentFilterManager filters;
        private readonly ContextFixture fixture;

        public AttachmentTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            attachments = _fixture.Get<IAttachmentManager>("attachmentManager");
            headers = _fixture.Get<IAttachmentHeaderManager>("attachmentHeaderManager");
            filters = _fixture.Get<IAttachmentFilterManager>("attachmentFilterManager");
        }

        private string NewExtension(bool _isAllowed)
        {
            // ".x" followed by the first 10 hex digits of a new Guid, such as ".x3f2a9c01be",
            // gives a 12-character extension that no other test or earlier run has a filter for.
            string extension = ".x" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The filter is saved before it is returned, so every attachment the caller builds
            // with this extension is already judged by it.
            filters.SaveAttachmentFilter(new AttachmentFilter { extension = extension, isAllowed = _isAllowed });
            return extension;
        }

        private Attachment NewAttachment(AttachmentHeader _header, string _filename, bool _isPrivate)
        {
            byte[] content = Encoding.UTF8.GetBytes("content of " + _filename);
            // The size is set to the byte count of the UTF-8 content: "content of a.x3f2a9c01be"
            // gives 24 bytes. The content type is always text/plain, and the title repeats the
            // file name.
            return new Attachment { AttachmentHeader = _header, filename = _filename, title = _filename, content = content, size = content.Length, contentType = "text/plain", isPrivate = _isPrivate };
        }

        [Fact]
        public void AnAttachmentWithHeaderIsStoredFilteredAndReadBack()
        {
            string extension = NewExtension(true);
            AttachmentHeader header = new AttachmentHeader();
            headers.Save(header);
            Attachment attachment = NewAttachment(header, "report" + extension, false);

            attachments.SaveAttachment(attachment);

            // The test expects SaveAttachment to fill in the Id, a non-empty boAttachmentId and
            // dateCreated on the object that was passed in.
            Assert.True(attachment.isPersistent());
            Assert.NotEqual(string.Empty, attachment.boAttachmentId);
            Assert.NotEqual(DateTime.MinValue, attachment.dateCreated);
            // The header Id is read back through headers.Load, so this lookup only succeeds if the
            // header was itself stored.
            Attachment loaded = attachments.GetAttachmentByHeaderIdBoId(headers.Load(header.Id).Id, attachment.boAttachmentId);
            Assert.Equal(attachment.Id, loaded.Id);
            Assert.Equal("content of report" + extension, Encoding.UTF8.GetString(loaded.content));
            Assert.Equal(header.Id, loaded.AttachmentHeader.Id);
            Assert.Equal("report" + extension, attachments.GetAttachmentByBoId(attachment.boAttachmentId).filename);
            // "filename" is handed over as the sort string. With a single attachment under the
            // header, the list must hold exactly one row.
            DataTable list = attachments.GetAttachmentsByAttachmentHeaderId(header.Id, "filename");
            Assert.Equal("report" + extension, list.Rows.Cast<DataRow>().Single()["filename"]);
        }

        [Fact]
        public void AFileOfADeniedExtensionIsRejectedAndOneOfAnAllowedExtensionPasses()
        {
            string denied = NewExtension(false);
            string allowed = NewExtension(true);
            AttachmentHeader header = new AttachmentHeader();
            headers.Save(header);

            // Saving a file whose extension has a deny filter must throw
            // AttachmentInvalidException, and the check at the end of this test confirms that
            // nothing was stored under the header.
            Assert.Throws<AttachmentInvalidException>(() => attachments.SaveAttachment(NewAttachment(header, "a" + denied, false)));
            Assert.True(filters.ValidateAttachments(NewAttachment(header, "a" + allowed, false)));
            // An upper-case name with an upper-cased allowed extension must still validate, so the
            // test expects extensions to be compared without regard to case.
            Assert.True(filters.ValidateAttachments(NewAttachment(header, "A" + allowed.ToUpperInvariant(), false)));
            Assert.False(filters.GetAttachmentFilterByExtension(denied).isAllowed);
            Assert.Empty(attachments.GetAttachmentsByAttachmentHeaderId(header.Id, null).Rows);
        }

        [Fact]
        public void AFilterNeedsAnExtension()
        {
            // xUnit's Assert.Throws matches the exact type, so the empty extension has to raise a
            // plain Exception and not a subclass of it.
            Assert.Throws<Exception>(() => filters.SaveAttachmentFilter(new AttachmentFilter { extension = string.Empty, isAllowed = true }));
        }

        [Fact]
        public void PrivateAttachmentsAreListedOnlyWhenAskedForAndTheSortStringOrdersTheList()
        {
            string extension = NewExtension(true);
            AttachmentHeader header = new AttachmentHeader();
            headers.Save(header);
            attachments.SaveAttachment(NewAttachment(header, "a" + extension, false));
            attachments.SaveAttachment(NewAttachment(header, "b" + extension, true));

            // The two-argument overload lists private attachments as well. "filename DESC" places
            // b ahead of a.
            DataTable all = attachments.GetAttachmentsByAttachmentHeaderId(header.Id, "filename DESC");
            // Passing false for the middle argument drops the private "b" file, leaving only "a".
            DataTable publicOnly = attachments.GetAttachmentsByAttachmentHeaderId(header.Id, false, "filename");

            Assert.Equal(new[] { "b" + extension, "a" + extension }, all.Rows.Cast<DataRow>().Select(_row => (string)_row["filename"]).ToArray());
            Assert.Equal(new[] { "a" + extension }, publicOnly.Rows.Cast<DataRow>().Select(_row => (string)_row["filename"]).ToArray());
        }

        [Fact]
        public void AnAttachmentDeletedByIdIsGone()
        {
            string extension = NewExtension(true);
            AttachmentHeader header = new AttachmentHeader();
            headers.Save(header);
            Attachment attachment = NewAttachment(header, "gone" + extension, false);
            attachments.SaveAttachment(attachment);

            attachments.DeleteAttachment(attachment.Id);

            // Once the attachment is deleted by Id, a lookup by its business id must throw
            // EmptyResultDataAccessException rather than return null.
            Assert.Throws<EmptyResultDataAccessException>(() => attachments.GetAttachmentByBoId(attachment.boAttachmentId));
        }

        [Fact]
        public void AFileOfAConfigurationItemIsAttachedAndDeletedWithHistory()
        {
            ConfigurationItem item = new CiTenant(fixture, "CI.Display.All").NewItem("scanner");
            // The attachment has no header here, since it is saved for the configuration item
            // instead.
            Attachment attachment = NewAttachment(null, "manual" + NewExtension(true), false);

            attachments.SaveAttachmentOfConfigurationItem(attachment, item);
            attachments.DeleteAttachmentOfConfigurationItem(attachment, item);

            Assert.Throws<EmptyResultDataAccessException>(() => attachments.GetAttachmentByBoId(attachment.boAttachmentId));
            DataTable history = fixture.Get<IConfigurationItemHistoryManager>("configurationItemHistoryManager").GetConfigurationItemHistoryEntriesForCI(item.Id);
            // The first two history rows of the item must be Removed and then Added, so the newest
            // entry comes first in this history list.
            Assert.Equal(new object[] { "ConfigurationItemHistory.Attachment.Removed", "ConfigurationItemHistory.Attachment.Added" }, history.Rows.Cast<DataRow>().Take(2).Select(_row => _row["field"]));
        }
    }
}

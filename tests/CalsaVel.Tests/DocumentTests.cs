/*
 * Checks template filling and the cache of generated documents through services looked up by name
 * from a shared fixture. DocumentTests writes XML template files into a fresh temporary directory
 * set on the area's mandator and registers them with the template manager. It then fills them from
 * a case and turns the cached result into an attachment of that case; it also checks which
 * templates are offered and how old cache entries expire. TemplateManagerTests checks the tag
 * rules of TemplateManager: path lookup, URL-encoded tags, placeholders for paths that cannot be
 * followed, global settings tags and the escaping done by the XML and PDF variants. Both classes
 * belong to the "context" collection, so xUnit runs them one after another against the same
 * fixture instance.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J20: a text template and a Word template filled from a case, and the document cache; the
    /// Word templates lie in a directory of the mandator's own.
    /// </summary>
    [Collection("context")]
    public class DocumentTests
    {
        /// <summary>
        /// A Word XML document with one field (the case's title, its name split over two runs) and
        /// one content control without a title.
        /// </summary>
        private const string WordXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
            + "<pkg:package xmlns:pkg=\"http://schemas.microsoft.com/office/2006/xmlPackage\"><pkg:part pkg:name=\"/word/document.xml\"><pkg:xmlData>"
            + "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>Title: </w:t></w:r>"
            + "<w:sdt><w:sdtPr><w:alias w:val=\"Field\"/></w:sdtPr><w:sdtContent><w:r><w:t>problem</w:t></w:r><w:r><w:t>Title</w:t></w:r></w:sdtContent></w:sdt>"
            + "<w:sdt><w:sdtContent><w:r><w:t>free text</w:t></w:r></w:sdtContent></w:sdt>"
            + "</w:p></w:body></w:document></pkg:xmlData></pkg:part></pkg:package>";

        /// <summary>
        /// These are resolved in the constructor, and xUnit builds a new class instance for each
        /// test, so each test gets them afresh while the fixture itself is shared.
        /// </summary>
        private readonly ContextFixture fixture;
        private readonly IWordTemplateManager wordTemplates;
        private readonly IWordDocumentCacheManager documents;

        public DocumentTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            wordTemplates = _fixture.Get<IWordTemplateManager>("wordTemplateManager");
            documents = _fixture.Get<IWordDocumentCacheManager>("wordDocumentCacheManager");
        }

        /// <summary>
        /// Each call creates an empty directory with a GUID in its name under the system temp path,
        /// so the template files of one test never meet those of another.
        /// </summary>
        private static string NewDirectory()
        {
            string directory = Path.Combine(Path.GetTempPath(), "calsavel-word-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// Saves a template record for the case owner class under the given mandator, with a unique
        /// business id from UserArea.Unique so repeated runs do not collide. The file it names need
        /// not exist; the second test relies on that.
        /// </summary>
        private WordTemplate NewWordTemplate(Mandator _mandator, string _fileName, string _description)
        {
            WordTemplate template = new WordTemplate { FileName = _fileName, Description = _description, OwnerClass = OwnerClass.SupportCase, Mandator = _mandator, BoWordTemplateID = UserArea.Unique("W") };
            wordTemplates.SaveWordTemplate(template);
            return template;
        }

        [Fact]
        public void J20_ATextTemplateAndAWordTemplateAreFilledFromACase()
        {
            MailArea area = new MailArea(fixture);
            // The ampersand in this title is expected back as &amp; in the filled XML further
            // down.
            Case supportCase = area.NewCase("Printer & scanner", area.NewCustomer("Lind"));

            // Both the global settings tag and the DATA paths are filled from the case, including
            // the nested customer.lastName.
            string text = fixture.Get<TemplateManager>("templateManager").ParseTemplate("[@@applicationName]: case [DATA:boSupportCaseId] of [DATA:customer.lastName]", supportCase);
            Assert.Equal("CalsaVel: case " + supportCase.boSupportCaseId + " of Lind", text);

            // The template file must lie in the mandator's own template directory, so the path is
            // set before the file is written and the record is saved.
            area.Mandator.WordTemplatePath = NewDirectory();
            File.WriteAllText(Path.Combine(area.Mandator.WordTemplatePath, "case.xml"), WordXml);
            NewWordTemplate(area.Mandator, "case.xml", "Case sheet");
            WordTemplate template = wordTemplates.GetWordTemplateByFileName("case.xml");
            // In WordXml the field's text is split over two runs. The fill is expected to replace
            // that content with a single run holding the case title, and to add property values
            // for the application URL, the owner class name and the case id.
            byte[] filled = wordTemplates.GetParsedTemplateAsByteArray(new FileInfo(Path.Combine(area.Mandator.WordTemplatePath, template.FileName)), supportCase, template.OwnerClass);

            string document = Encoding.UTF8.GetString(filled);
            Assert.Contains("<w:sdtContent><w:r><w:t>Printer &amp; scanner</w:t></w:r></w:sdtContent>", document);
            Assert.Contains("<vt:lpwstr>http://127.0.0.1/</vt:lpwstr>", document);
            Assert.Contains("<vt:lpwstr>SupportCase</vt:lpwstr>", document);
            Assert.Contains("<vt:lpwstr>" + supportCase.Id + "</vt:lpwstr>", document);

            // A fresh random extension gets its own allow rule, so the attachment made from the
            // cache entry passes the filter.
            string extension = ".x" + Guid.NewGuid().ToString("N").Substring(0, 10);
            fixture.Get<IAttachmentFilterManager>("attachmentFilterManager").SaveAttachmentFilter(new AttachmentFilter { extension = extension, isAllowed = true });
            WordDocumentCache cached = new WordDocumentCache { Filename = "Case sheet" + extension, ContentType = "text/xml", Content = filled, Size = filled.Length, DateCreated = DateTime.UtcNow };
            documents.SaveDocument(cached);
            // After activation the case has exactly one attachment with the cached name and bytes,
            // and the cache entry is gone, so loading it throws EmptyResultDataAccessException.
            Assert.True(documents.ActivateAttachment(cached.Id, OwnerClass.SupportCase, supportCase.Id, area.Agent));
            CaseAttachment attachment = fixture.Get<ICaseAttachmentManager>("caseAttachmentManager").GetCaseAttachmentsByCase(supportCase).Cast<CaseAttachment>().Single();
            Assert.Equal("Case sheet" + extension, attachment.filename);
            Assert.Equal(filled, attachment.content);
            Assert.Throws<EmptyResultDataAccessException>(() => documents.GetCachedWordDocumentById(cached.Id));
        }

        [Fact]
        public void OnlyTemplatesWhoseFileExistsAreOfferedAndFilesWithoutTemplateAreListedAsUnassigned()
        {
            MailArea area = new MailArea(fixture);
            area.Mandator.WordTemplatePath = NewDirectory();
            File.WriteAllText(Path.Combine(area.Mandator.WordTemplatePath, "offer.xml"), WordXml);
            File.WriteAllText(Path.Combine(area.Mandator.WordTemplatePath, "letter.xml"), WordXml);
            // A file that is not XML in the same directory is expected to be neither offered nor
            // listed as unassigned, and the parser rejects it.
            File.WriteAllText(Path.Combine(area.Mandator.WordTemplatePath, "notes.txt"), "no template");
            NewWordTemplate(area.Mandator, "offer.xml", "Offer");
            // This record names a file that does not exist, so it must not be offered, although
            // its description matches the search term.
            NewWordTemplate(area.Mandator, "missing.xml", "Offer without file");

            // The search term is upper case while the file names and descriptions are not, so the
            // match is expected to ignore case.
            DataTable offered = wordTemplates.GetAllAvailableTemplatesByOwnerClassAndSearchTerm(OwnerClass.SupportCase, "OFFER");

            Assert.Equal(new object[] { "offer.xml" }, offered.Rows.Cast<DataRow>().Select(_row => _row["fileName"]).ToArray());
            // letter.xml exists on disk without a record, so it is the only unassigned file.
            // offer.xml has a record, and notes.txt is not in the expected list.
            Assert.Equal(new[] { "letter.xml" }, wordTemplates.GetUnassignedWordTemplates().Cast<WordTemplate>().Select(_template => _template.FileName).ToArray());
            Assert.Null(wordTemplates.GetWordTemplateByFileName("letter.xml"));
            FileInfo notes = new FileInfo(Path.Combine(area.Mandator.WordTemplatePath, "notes.txt"));
            // Parsing a file that is not XML fails with TemplateParseException, whose message
            // carries the file's full path; no data object is needed to reach that failure.
            Assert.Contains(notes.FullName, Assert.Throws<TemplateParseException>(() => wordTemplates.GetParsedTemplateAsByteArray(notes, null, OwnerClass.SupportCase)).Message);
            // A file name with a parent-directory step is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => wordTemplates.SaveWordTemplateFile(new WordDocumentCache { Filename = "../outside.xml", Content = new byte[1], Size = 1 }));
        }

        [Fact]
        public void CachedDocumentsOlderThanTheLifetimeAreDeleted()
        {
            // The two entries differ only in age: one is two hours old, the other fresh.
            WordDocumentCache old = new WordDocumentCache { Filename = "old.xml", Content = new byte[1], Size = 1, DateCreated = DateTime.UtcNow.AddHours(-2) };
            WordDocumentCache recent = new WordDocumentCache { Filename = "recent.xml", Content = new byte[1], Size = 1, DateCreated = DateTime.UtcNow };
            documents.SaveDocument(old);
            documents.SaveDocument(recent);

            // 3600 * 1000 is 3,600,000, which is one hour when counted in milliseconds. The
            // assertions expect the two-hour-old entry to be removed and the fresh one kept.
            documents.DeleteCachedDocuments(3600 * 1000);

            Assert.Throws<EmptyResultDataAccessException>(() => documents.GetCachedWordDocumentById(old.Id));
            Assert.Equal("recent.xml", documents.GetCachedWordDocumentById(recent.Id).Filename);
        }
    }

    /// <summary>
    /// The rules of TemplateManager (src/Support): how tags are found and filled.
    /// </summary>
    [Collection("context")]
    public class TemplateManagerTests
    {
        private readonly ContextFixture fixture;
        /// <summary>
        /// A note with text and a user; xUnit builds a new class instance per test, so each test
        /// gets its own note.
        /// </summary>
        private readonly Note note = new Note(new DateTime(2024, 3, 1), "Printer jammed", new User { firstName = "Ida", lastName = "Lind" });

        public TemplateManagerTests(ContextFixture _fixture)
        {
            fixture = _fixture;
        }

        [Fact]
        public void DataTagsFollowPathsThroughObjectsAndDictionariesWhateverTheCaseOfTheNames()
        {
            // The key is "Note", while the tags spell it note, NOTE and Note, and the property
            // names vary in case too. All of them are expected to resolve, and a tag used twice is
            // filled both times.
            Hashtable data = new Hashtable { { "Note", note } };

            string text = fixture.Get<TemplateManager>("templateManager").ParseTemplate("[DATA:note.USER.lastName], [DATA:NOTE.user.FirstName]: [DATA:Note.Text] / [DATA:Note.Text]", data);

            Assert.Equal("Lind, Ida: Printer jammed / Printer jammed", text);
        }

        [Fact]
        public void UrlEncodedTagsAreFilledLikePlainOnes()
        {
            // Brackets encoded as %5B/%5D and in lower case as %5b/%5d are both recognised and
            // replaced in place, so tags inside an href are filled like the one in the link text.
            string text = fixture.Get<TemplateManager>("templateManager").ParseTemplate("<a href=\"http://x/?t=%5BDATA:Text%5D&u=%5bDATA:User.lastName%5d\">[DATA:Text]</a>", note);

            Assert.Equal("<a href=\"http://x/?t=Printer jammed&u=Lind\">Printer jammed</a>", text);
        }

        [Fact]
        public void APathThatCannotBeFollowedGivesThePlaceholderOrKeepsTheTag_ANullStepGivesNothing()
        {
            // A manager built directly uses its defaults. An unknown property gives the
            // placeholder [?], while User.lastName on a bare Note yields an empty string.
            TemplateManager templates = new TemplateManager();
            Assert.Equal("[?] and ", templates.ParseTemplate("[DATA:nothing] and [DATA:User.lastName]", new Note()));

            // Setting NothingFoundPlaceholder changes what an unknown step becomes; the known tag
            // after it is still filled.
            templates.NothingFoundPlaceholder = "-";
            Assert.Equal("- Lind", templates.ParseTemplate("[DATA:User.nothing] [DATA:User.lastName]", note));

            // With this flag set, a tag that fails is left as written. A second pass against
            // another object, here the user, which has lastName, can then fill it.
            templates.MaintainDataTagsAfterParsingError = true;
            string once = templates.ParseTemplate("[DATA:lastName] [DATA:Text]", note);
            Assert.Equal("[DATA:lastName] Printer jammed", once);
            Assert.Equal("Lind Printer jammed", templates.ParseTemplate(once, note.User));
        }

        [Fact]
        public void GlobalSettingsTagsAreFilledAndValuesAreFormattedForWordAndPdf()
        {
            // The text holds characters that need escaping in XML and a <br /> tag; the null user
            // is never reached by these tags.
            Note marked = new Note(DateTime.MinValue, "a < b & c<br />d", null);

            Assert.Equal("CalsaVel at http://127.0.0.1/", fixture.Get<TemplateManager>("templateManager").ParseTemplate("[@@applicationName] at [@@applicationURL]", marked));
            // The XML variant escapes < and & and turns <br /> into Environment.NewLine. The PDF
            // variant escapes the br tag like any other text.
            Assert.Equal("a &lt; b &amp; c" + Environment.NewLine + "d", fixture.Get<TemplateManager>("wordXmlTemplateManager").ParseTemplate("[DATA:Text]", marked));
            Assert.Equal("a &lt; b &amp; c&lt;br /&gt;d", fixture.Get<TemplateManager>("pdfTemplateManager").ParseTemplate("[DATA:Text]", marked));
        }
    }
}

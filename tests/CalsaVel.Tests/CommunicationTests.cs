/*
 * Exercises the mail, SMS, case-history, note and mail-setting services against the shared
 * context, and the e-mail controller that fills a compose model for a case. MailArea builds what
 * each test needs in a fresh mandator: a locale, a support category, an agent made the current
 * user, and the internal new-case template. With these in place, saving a case through the
 * workflow manager can already mail the team. Tests then add customers, templates and cases
 * through MailArea. They read delivered mail back with MailServer.Received and decode subjects
 * with MailArea.Subject before comparing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using CalsaVel.Support;
using CalsaVel.UI;
using CalsaVel.UI.Controller;
using CalsaVel.UI.Model;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// A new mandator (default locale, sender address) with a support category, an agent of it as
    /// the current user, and the internal template that the creation of a case mails to the
    /// support teams; made through the managers of the context.
    /// </summary>
    internal class MailArea
    {
        public readonly UserArea Users;
        public readonly Locale Locale;
        public readonly Mandator Mandator;
        public readonly Role Role;
        /// <summary>
        /// The current user once the constructor ends; every case made by NewCase names this agent
        /// as its user.
        /// </summary>
        public readonly User Agent;
        /// <summary>
        /// Saved with its own sender address, which the controller tests expect to be offered as
        /// the From address.
        /// </summary>
        public readonly SupportCategory Category;

        public MailArea(ContextFixture _fixture)
        {
            MailServer.Start();
            Users = new UserArea(_fixture);
            Locale = NewLocale("en");
            Mandator = new Mandator { boMandatorId = UserArea.Unique("M"), description = "Mail", defaultLocale = Locale, defaultEmail = UserArea.Unique("desk") + "@example.org" };
            Get<IMandatorManager>("mandatorManager").SaveMandator(Mandator);
            // The role is made and acted as first so the agent can be created under it. The agent
            // then becomes the current user, so the category and templates saved below belong to
            // this mandator, which NewTemplate relies on.
            Role = Users.NewRole(Mandator, false);
            Users.ActAs(Role);
            Agent = Users.NewUser(new[] { Role }, new SupportTeam[0]);
            Users.ActAs(Agent, "EMailTemplate.Internal");
            Category = new SupportCategory { boSupportCategoryId = UserArea.Unique("Cat"), mandator = Mandator, emailSenderAddress = UserArea.Unique("support") + "@example.org" };
            Get<ISupportCategoryManager>("supportCategoryManager").SaveCategory(Category, null, null);
            // Every MailArea has this internal template, so saving a case through the workflow
            // manager can mail the team; TheSupportTeamIsMailedByRightsAndMailSettings expects its
            // subject to render as 'New case ' plus the business id.
            NewTemplate("incident.create.internal", "New case [DATA:boSupportCaseId]", "[DATA:problemTitle]", true, Locale);
        }

        public T Get<T>(string _name)
        {
            return Users.Get<T>(_name);
        }

        /// <summary>
        /// One unique id serves as the business id of the language, the country and the locale, so
        /// two calls with the same ISO code give two separate locales; the country's code is
        /// upper-cased, e.g. 'de' gives 'DE'.
        /// </summary>
        public Locale NewLocale(string _isoCode)
        {
            IPersistenceTemplate template = Get<IPersistenceTemplate>("persistenceTemplate");
            string id = UserArea.Unique(_isoCode);
            Language language = new Language { boLanguageId = id, isoCode = _isoCode };
            Country country = new Country { boCountryId = id, description = id, isoCode = _isoCode.ToUpper() };
            // Language and country are saved before the locale that refers to them.
            template.SaveObject(language);
            template.SaveObject(country);
            Locale locale = new Locale { boLocaleId = id, language = language, country = country };
            template.SaveObject(locale);
            return locale;
        }

        /// <summary>
        /// A template of the current user's mandator with subject and body in the locale.
        /// </summary>
        public MessageTemplate NewTemplate(string _name, string _subject, string _body, bool _isInternal, Locale _locale)
        {
            // The template's business id is its name, which GetMessage and GetEmailTemplate look
            // it up by. Subject and body are stored as two descriptions in the one locale, so
            // other locales have no text until the template is saved again.
            MessageTemplate template = new MessageTemplate { boMessageTemplateId = _name, isInternal = _isInternal };
            Get<IMessageTemplateManager>("messageTemplateManager").SaveMessageTemplate(template, new Description { description = _subject, locale = _locale },
                                                                                       new Description { description = _body, locale = _locale }, _name);
            return template;
        }

        public Customer NewCustomer(string _lastName)
        {
            // Login name and e-mail get separate unique parts; the mobile number is the one the
            // controller test expects as ToSms.
            Customer customer = new Customer { loginName = UserArea.Unique("c"), firstName = "Ida", lastName = _lastName, email = UserArea.Unique("c") + "@example.org", mobilePhone = "0171/1234567" };
            Get<ICustomerManager>("customerManager").SaveCustomer(customer, null);
            return customer;
        }

        public Case NewCase(string _title, Customer _customer)
        {
            // OnlyCustomer addresses just the customer; the controller test switches to
            // CustomerAndAssociate and then expects both addresses in To.
            Case supportCase = new Case { problemTitle = _title, problemDescription = "Since this morning", customer = _customer, supportCategory = Category, supportLocale = Locale,
                                          communicationMode = CaseCommunicationMode.OnlyCustomer, user = Agent };
            // Saving gives the case the boSupportCaseId that the tests put into their expected
            // subjects.
            Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(supportCase);
            return supportCase;
        }

        /// <summary>
        /// The subject of a received mail, its RFC 2047 encoded words decoded.
        /// </summary>
        public static string Subject(string _mail)
        {
            // Multiline lets ^ match at each line start. The group takes the rest of the Subject
            // line plus any folded continuation lines that begin with a space or tab. Without a
            // Subject header the group is empty and the method returns an empty string.
            Match header = Regex.Match(_mail, @"^Subject:(.*(?:\r?\n[ \t].*)*)", RegexOptions.Multiline);
            // Only base64 encoded words in UTF-8 are picked, matched case-insensitively; plain
            // text between them is dropped, so an unencoded subject comes back empty.
            MatchCollection words = Regex.Matches(header.Groups[1].Value, @"=\?utf-8\?B\?([^?]*)\?=", RegexOptions.IgnoreCase);
            // The bytes of all words are joined before decoding, so a multibyte character split
            // across two words still decodes; e.g. '=?utf-8?B?Q2FzZQ==?=' yields 'Case'.
            return Encoding.UTF8.GetString(words.Cast<Match>().SelectMany(_word => Convert.FromBase64String(_word.Groups[1].Value)).ToArray());
        }
    }

    /// <summary>
    /// J19: message templates rendered and mailed, SMS, notes and e-mail configuration.
    /// </summary>
    [Collection("context")]
    public class CommunicationTests
    {
        private readonly ContextFixture fixture;
        /// <summary>
        /// Each service is resolved once per test instance from the context that every test of the
        /// 'context' collection shares.
        /// </summary>
        private readonly ICommunicationManager communication;
        private readonly IMessageTemplateManager messageTemplates;
        private readonly IEmailConfigurationEntryManager mailSettings;

        public CommunicationTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            communication = _fixture.Get<ICommunicationManager>("communicationManager");
            messageTemplates = _fixture.Get<IMessageTemplateManager>("messageTemplateManager");
            mailSettings = _fixture.Get<IEmailConfigurationEntryManager>("emailConfigurationEntryManager");
        }

        [Fact]
        public void J19_ATemplateIsRenderedForACaseAndMailed_AnSmsSent_ANoteAndAMailSettingStored()
        {
            MailArea area = new MailArea(fixture);
            Customer customer = area.NewCustomer("Lind");
            MessageTemplate template = area.NewTemplate("incident.create.external", "Case [DATA:boSupportCaseId]: [DATA:problemTitle]", "<p>Dear [DATA:customer.lastName]</p>", false, area.Locale);
            Case supportCase = area.NewCase("Printer jammed", customer);
            area.Category.sendCustomerEmailNotifications = true;

            MessageContainer sent = communication.SendNotificationToCustomerAboutCreatedCase(supportCase, false);

            Assert.True(sent.messageSent);
            // The subject renders boSupportCaseId and problemTitle into 'Case <id>: Printer
            // jammed', and the body replaces customer.lastName with 'Lind'.
            Assert.Equal("Case " + supportCase.boSupportCaseId + ": Printer jammed", sent.subject);
            Assert.Equal("<p>Dear Lind</p>", sent.body);
            // Exactly one mail reaches the customer, and its decoded subject equals the rendered
            // one.
            Assert.Equal(sent.subject, MailArea.Subject(MailServer.Received(customer.email).Single()));

            // The SMS gateway is started here, just before the free-form SMS is sent.
            SmsGateway.Start();
            communication.SendFreeFormNotification(CommunicationType.Sms, "+49 (171) 7654321", "Case " + supportCase.boSupportCaseId + " solved");
            // The number goes out with its plus sign, spaces and parentheses removed: '+49 (171)
            // 7654321' becomes '491717654321'.
            Assert.Contains("\"handynr\": \"491717654321\"", SmsGateway.Received("Case " + supportCase.boSupportCaseId + " solved").Single());
            ICaseHistoryEntryManager history = fixture.Get<ICaseHistoryEntryManager>("caseHistoryEntryManager");
            // Both arguments are HTML-escaped and joined with ':<br>', which the assert below
            // reads back from the stored content bytes.
            history.CreateCaseHistoryEntryOnSms(supportCase, "<Lind>", "a & b");
            // The history listing is searched for the single row with field
            // CaseHistory.SmsMessaged; its id then loads the full entry.
            DataRow sms = fixture.Get<ICaseHistoryEntryAndUserListManager>("caseHistoryEntryAndUserListManager").GetCaseHistoryEntryAndUserListAndOrderByDateCreated(supportCase).Rows.Cast<DataRow>().Single(_row => (string)_row["field"] == "CaseHistory.SmsMessaged");
            Assert.Equal("&lt;Lind&gt;:<br>a &amp; b", Encoding.UTF8.GetString(history.GetCaseHistoryEntryById(Convert.ToInt64(sms["tbCaseHistoryEntry_ID"])).content));

            INoteManager notes = fixture.Get<INoteManager>("noteManager");
            notes.Save(new Note(DateTime.UtcNow, "Call Lind back", area.Agent));
            // The agent was made new by MailArea, so this note is the only one listed for him.
            Assert.Equal("Call Lind back", notes.LoadNotesByUser(area.Agent).Rows.Cast<DataRow>().Single()["text"]);

            // Id 0 with a user and a category creates a setting for this agent in this category.
            // The new mandator has no wider setting for the template, so this one alone turns the
            // mail on.
            mailSettings.SaveOrCreate(0, area.Agent, template.Id, area.Category.Id, true);
            Assert.True(mailSettings.IsEmailConfigurationEnabled("incident.create.external", area.Agent, area.Category));
        }

        [Fact]
        public void AMissingTextFallsBackToTheMandatorsDefaultLocale()
        {
            MailArea area = new MailArea(fixture);
            Locale german = area.NewLocale("de");
            MessageTemplate template = area.NewTemplate("customer.hello", "Hello [DATA:lastName]", "Dear [DATA:lastName]", false, area.Locale);
            // The German subject is only blanks, so the English subject of the mandator's default
            // locale is expected instead, while the German body is used.
            messageTemplates.SaveMessageTemplate(template, new Description { description = "  ", locale = german }, new Description { description = "Liebe [DATA:lastName]", locale = german }, "customer.hello");

            // [DATA:lastName] is filled from the customer passed as the data object.
            MessageContainer message = messageTemplates.GetMessage("customer.hello", german, area.NewCustomer("Lind"));

            Assert.Equal("Hello Lind", message.subject);
            Assert.Equal("Liebe Lind", message.body);
            // A name that has no template throws EmptyResultDataAccessException rather than
            // returning an empty message.
            Assert.Throws<EmptyResultDataAccessException>(() => messageTemplates.GetMessage("customer.none", german, area.Agent));
        }

        [Fact]
        public void AMissingTemplateIsMailedToTheErrorAddressAndTheErrorPassedOn()
        {
            MailArea area = new MailArea(fixture);
            Customer customer = area.NewCustomer("Lind");
            // This fresh mandator has no incident.create.external template, so the customer
            // notification has nothing to render.
            Case supportCase = area.NewCase("No template", customer);
            area.Category.sendCustomerEmailNotifications = true;

            // The lookup error reaches the caller. The asserts below show that an error mail went
            // to calsavel@localhost and nothing went to the customer.
            Assert.Throws<EmptyResultDataAccessException>(() => communication.SendNotificationToCustomerAboutCreatedCase(supportCase, false));

            Assert.Empty(MailServer.Received(customer.email));
            Assert.Contains(MailServer.Received("calsavel@localhost"), _mail => MailArea.Subject(_mail) == "Error getting EmailTemplate 'incident.create.external'");
        }

        [Fact]
        public void TheMostSpecificMailSettingDecidesAndSettingsAreListedAndDeletedByTemplate()
        {
            MailArea area = new MailArea(fixture);
            MessageTemplate template = area.NewTemplate("incident.Owner.Changed", "Owner", "Owner", true, area.Locale);
            List<string> names = new List<string> { "incident.Owner.Changed" };

            // With no settings saved yet, the template's mail is off for the agent.
            Assert.False(mailSettings.IsEmailConfigurationEnabled("incident.Owner.Changed", area.Agent, area.Category));
            // A null user with category 0 makes a mandator-wide setting.
            mailSettings.SaveOrCreate(0, null, template.Id, 0, true);
            Assert.True(mailSettings.IsEmailConfigurationEnabled("incident.Owner.Changed", area.Agent, area.Category));
            // The agent's own default, category 0, overrides the mandator's setting.
            mailSettings.SaveOrCreate(0, area.Agent, template.Id, 0, false);
            Assert.False(mailSettings.IsEmailConfigurationEnabled("incident.Owner.Changed", area.Agent, area.Category));
            // A setting for the agent in this category overrides both of the above.
            mailSettings.SaveOrCreate(0, area.Agent, template.Id, area.Category.Id, true);
            Assert.True(mailSettings.IsEmailConfigurationEnabled("incident.Owner.Changed", area.Agent, area.Category));

            DataRow row = mailSettings.GetAllConfigurations(area.Agent, area.Category.Id, names).Rows.Cast<DataRow>().Single();
            // The row has one column per level, most specific first: user in category true, user
            // default false, mandator true.
            Assert.Equal(new object[] { true, false, true }, new[] { row["userCategoryMailConfiguration"], row["userDefaultMailConfiguration"], row["mandatorMailConfiguration"] });

            // Removes just the agent's entry for this category. The user default then decides, so
            // the mail is off and the category column reads DBNull.
            mailSettings.DeleteEmailConfigurationEntries(names, area.Agent, area.Category.Id);
            Assert.False(mailSettings.IsEmailConfigurationEnabled("incident.Owner.Changed", area.Agent, area.Category));
            row = mailSettings.GetAllConfigurations(area.Agent, area.Category.Id, names).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { DBNull.Value, false, true }, new[] { row["userCategoryMailConfiguration"], row["userDefaultMailConfiguration"], row["mandatorMailConfiguration"] });
        }

        /// <summary>
        /// A team member gets the mail of a new case when he holds the right to receive internal
        /// mail and his own setting, or (without the right to configure mail) the mandator's
        /// setting, is on; the owner gets it and his substitute by his own setting.
        /// </summary>
        [Fact]
        public void TheSupportTeamIsMailedByRightsAndMailSettings()
        {
            MailArea area = new MailArea(fixture);
            // The internal template that MailArea created is looked up by name in the mandator, so
            // the settings below refer to its id.
            long template = fixture.Get<IEmailTemplateManager>("emailTemplateManager").GetEmailTemplate("incident.create.internal", area.Mandator).Id;
            Right receive = Right("Case.SendEmail.Internal"), configure = Right("MailConfiguration.Case");
            SupportTeam team = area.Users.NewTeam(area.Mandator);
            // The three roles combine the two rights differently: receive and configure, configure
            // only, and receive only.
            Role receiving = area.Users.NewRole(area.Mandator, false, receive, configure), configuring = area.Users.NewRole(area.Mandator, false, configure), onlyReceiving = area.Users.NewRole(area.Mandator, false, receive);
            // Users are created while acting as the area's role; the agent becomes current again
            // before the settings are saved.
            area.Users.ActAs(area.Role);
            User settingOn = area.Users.NewUser(new[] { receiving }, new[] { team });
            User settingOff = area.Users.NewUser(new[] { receiving }, new[] { team });
            User withoutRight = area.Users.NewUser(new[] { configuring }, new[] { team });
            User mandatorSetting = area.Users.NewUser(new[] { onlyReceiving }, new[] { team });
            User substitute = area.Users.NewUser(new[] { configuring }, new SupportTeam[0]);
            User owner = area.Users.NewUser(new[] { area.Role }, new SupportTeam[0]);
            // The owner is saved again with his role and with the substitute's id in the fourth
            // list, so the substitute stands in for him.
            fixture.Get<IUserManager>("userManager").SaveUser(owner, new ArrayList { area.Role.Id }, new ArrayList(), new ArrayList { substitute.Id }, null);
            area.Users.ActAs(area.Agent);
            // The mandator-wide setting is on; each user setting below is weighed against it
            // according to the user's rights.
            mailSettings.SaveOrCreate(0, null, template, 0, true);
            mailSettings.SaveOrCreate(0, settingOn, template, 0, true);
            mailSettings.SaveOrCreate(0, settingOff, template, 0, false);
            // withoutRight has his own setting on but lacks the receive right, so no mail is
            // expected for him.
            mailSettings.SaveOrCreate(0, withoutRight, template, 0, true);
            // mandatorSetting switches his own setting off, but he lacks the configure right, so
            // he is expected to follow the mandator's setting and still get the mail.
            mailSettings.SaveOrCreate(0, mandatorSetting, template, 0, false);
            mailSettings.SaveOrCreate(0, substitute, template, 0, true);

            // Saving the case with its team, owner and agent sends the internal new-case mail
            // checked below.
            Case supportCase = new Case { problemTitle = "Team mail", customer = area.NewCustomer("Lind"), supportCategory = area.Category, supportLocale = area.Locale, supportTeam = team, ownerUser = owner, user = area.Agent };
            fixture.Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(supportCase);

            Assert.Equal("New case " + supportCase.boSupportCaseId, MailArea.Subject(MailServer.Received(settingOn.email).Single()));
            Assert.Single(MailServer.Received(mandatorSetting.email));
            Assert.Empty(MailServer.Received(settingOff.email));
            Assert.Empty(MailServer.Received(withoutRight.email));
            Assert.Single(MailServer.Received(owner.email));
            Assert.Single(MailServer.Received(substitute.email));
        }

        /// <summary>
        /// Looks up a right by business id and takes the first match ordered by tbRight_ID. It
        /// saves a new right just when none is found, so repeated calls and tests share one row per
        /// name.
        /// </summary>
        private Right Right(string _name)
        {
            IPersistenceTemplate template = fixture.Get<IPersistenceTemplate>("persistenceTemplate");
            IConditionBuilder condition = template.CreateConditionBuilder();
            condition.AddANDStatement("boRightId", _name, "=");
            Right right = template.LoadObjectCollectionByConditional(typeof(Right), condition, "tbRight_ID").Cast<Right>().FirstOrDefault();
            if (right == null)
            {
                right = new Right { boRightId = _name };
                template.SaveObject(right);
            }
            return right;
        }

        [Fact]
        public void AnAddressListIsValidatedUpToTheFirstInvalidAddress()
        {
            // A space after ';', a quoted display name and the empty entries between ';;' all pass
            // without an exception.
            communication.ValidateAddressList("a@example.org; \"Ida Lind\" b@example.org;;");

            // Validation stops at 'no address', which the exception reports; the later 'c@' is not
            // the address named.
            AddressInvalidException invalid = Assert.Throws<AddressInvalidException>(() => communication.ValidateAddressList("a@example.org;no address;c@"));
            Assert.Equal("no address", invalid.Address);
        }
    }

    /// <summary>
    /// J28, first half: an e-mail composed for a case through the controller, into a view of the
    /// caller's.
    /// </summary>
    [Collection("context")]
    public class EMailControllerTests
    {
        /// <summary>
        /// Holds whatever model the controller assigns; UpdateModel does nothing, so the tests read
        /// Model directly.
        /// </summary>
        private class View : IView<EMailModel>
        {
            public EMailModel Model { get; set; }

            public void UpdateModel()
            {
            }
        }

        private readonly ContextFixture fixture;
        private readonly EMailController controller;

        public EMailControllerTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            controller = _fixture.Get<EMailController>("eMailController");
        }

        [Fact]
        public void J28_AnEMailIsComposedForACase()
        {
            MailArea area = new MailArea(fixture);
            Customer customer = area.NewCustomer("Lind"), associate = area.NewCustomer("Berg");
            MessageTemplate created = area.NewTemplate("incident.create.external", "Case [DATA:boSupportCaseId] received", "Dear [DATA:customer.lastName]", false, area.Locale);
            MessageTemplate solved = area.NewTemplate("incident.solved.text", "Case [DATA:boSupportCaseId] solved", "[DATA:problemTitle] works again", false, area.Locale);
            Case supportCase = area.NewCase("Printer jammed", customer);
            supportCase.customerAssociate = associate;
            supportCase.communicationMode = CaseCommunicationMode.CustomerAndAssociate;
            View view = new View();

            // SetModel builds an EMailModel for the case and assigns it to the view.
            controller.SetModel(view, supportCase);

            EMailModel model = view.Model;
            Assert.Same(supportCase, model.DataObject);
            // CustomerAndAssociate puts both addresses into To, the customer's first, joined by
            // ';'.
            Assert.Equal(customer.email + ";" + associate.email, model.To);
            Assert.Equal("0171/1234567", model.ToSms);
            // The subject comes from incident.create.external, while both templates of the
            // mandator are listed in the order they were created and parsed for the case.
            Assert.Equal("Case " + supportCase.boSupportCaseId + " received", model.Subject);
            Assert.Equal(new[] { area.Category.emailSenderAddress }, model.From.ToArray());
            Assert.Equal(new[] { created.Id, solved.Id }, model.Templates.Select(_template => _template.Id).ToArray());
            Assert.Equal("Printer jammed works again", model.ParsedTemplates.Single(_parsed => _parsed.Key.Id == solved.Id).Value.body);

            string first = area.Category.emailSenderAddress, second = UserArea.Unique("support") + "@example.org";
            // The category now lists two sender addresses, separated by '; '.
            area.Category.emailSenderAddress = first + "; " + second;
            area.Get<ISupportCategoryManager>("supportCategoryManager").SaveCategory(area.Category, null, null);
            // A reply ('RE') to a message the customer sent to both sender addresses. To is
            // expected to become the message's sender, and the Cc, which held only a sender
            // address of the category, is expected to be emptied.
            controller.SetModel(view, new Message { SupportCase = supportCase, From = customer.email, To = first + ";" + second, Cc = second, Subject = "Printer", Text = "jammed" }, "RE", string.Empty, string.Empty);
            Assert.Equal(customer.email, view.Model.To);
            Assert.Equal(string.Empty, view.Model.Cc);
        }

        [Fact]
        public void WithoutCategorySenderTheMandatorsAddressIsOfferedAndAnIncompleteTemplateIsParsedToNothing()
        {
            MailArea area = new MailArea(fixture);
            // The empty sender is set on the category object that the new case refers to.
            area.Category.emailSenderAddress = string.Empty;
            MessageTemplate incomplete = area.NewTemplate("incident.note.text", string.Empty, string.Empty, false, area.Locale);
            View view = new View();

            controller.SetModel(view, area.NewCase("Printer jammed", area.NewCustomer("Lind")));

            // With no category sender, the mandator's default address is the single From choice.
            Assert.Equal(new[] { area.Mandator.defaultEmail }, view.Model.From.ToArray());
            Assert.Equal(string.Empty, view.Model.Subject);
            // The template with empty texts is still listed, but its parsed message is null and
            // the model's subject is empty.
            Assert.Null(view.Model.ParsedTemplates.Single(_parsed => _parsed.Key.Id == incomplete.Id).Value);
        }
    }
}

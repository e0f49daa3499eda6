/*
 * Integration tests of the user area: companies and customers, users, roles, rights and teams,
 * logging in, and mandators with working hours and settings. All of them run against managers
 * taken from the shared context fixture. UserArea is the common helper. It records the thread's
 * current user and principal when it is made, builds uniquely named mandators, rights, roles,
 * teams and users through the managers, switches the current user and rights with ActAs, and puts
 * the recorded user and principal back on Dispose. Each test class builds a UserArea in its
 * constructor and disposes it afterwards. Because xUnit makes a new class instance per test,
 * whatever a constructor sets up is fresh for every test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web.UI;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// Data of the user area made through the managers of the context: mandators, rights, roles,
    /// teams and users with unique names, and the current user of the thread.
    /// </summary>
    internal class UserArea : IDisposable
    {
        /// <summary>
        /// The plain password of every user NewUser makes. Logins pass this value, while the User
        /// object keeps its encrypted form.
        /// </summary>
        public const string Password = "secret";
        private readonly ContextFixture fixture;
        /// <summary>
        /// Captured by the field initializer, so it holds the thread's principal at construction,
        /// before any ActAs.
        /// </summary>
        private readonly IPrincipal previousPrincipal = Thread.CurrentPrincipal;
        /// <summary>
        /// Stays null when there was no current user.
        /// </summary>
        private readonly User previousUser;

        public UserArea(ContextFixture _fixture)
        {
            fixture = _fixture;
            // Reading CurrentUser throws UserNotFoundException when no user is set, as the user
            // context test shows; in that case previousUser simply stays null.
            try
            {
                previousUser = Get<IUserContextManager>("userContextManager").CurrentUser;
            }
            catch (UserNotFoundException)
            {
            }
        }

        /// <summary>
        /// Gives the thread back the current user and principal it had before.
        /// </summary>
        public void Dispose()
        {
            // May set the current user back to null when there was none before.
            Get<IUserContextManager>("userContextManager").CurrentUser = previousUser;
            Thread.CurrentPrincipal = previousPrincipal;
        }

        public T Get<T>(string _name)
        {
            return fixture.Get<T>(_name);
        }

        /// <summary>
        /// Appends the first 12 of the 32 hex digits of a new GUID; e.g. "Role" becomes "Role"
        /// followed by 12 hex digits. This keeps names that must be unique from colliding between
        /// tests that share the fixture.
        /// </summary>
        public static string Unique(string _prefix)
        {
            return _prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        public Mandator NewMandator()
        {
            // Both the business id and the description get unique tails.
            Mandator mandator = new Mandator { boMandatorId = Unique("M"), description = Unique("Mandator ") };
            Get<IMandatorManager>("mandatorManager").SaveMandator(mandator);
            return mandator;
        }

        public Right NewRight(string _prefix)
        {
            // The right is saved directly through the persistence template. Its business id is the
            // prefix plus a unique tail, e.g. "Case.Create." followed by 12 hex digits.
            Right right = new Right { boRightId = Unique(_prefix) };
            Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(right);
            return right;
        }

        public Role NewRole(Mandator _mandator, bool _isCustomerRole, params Right[] _rights)
        {
            Role role = new Role { boRoleId = Unique("Role"), mandator = _mandator, isCustomerRole = _isCustomerRole };
            // SaveRole takes the rights as an ArrayList of their ids, so the rights must already
            // be saved.
            Get<IRoleManager>("roleManager").SaveRole(role, new ArrayList(_rights.Select(_right => _right.Id).ToList()));
            return role;
        }

        public SupportTeam NewTeam(Mandator _mandator)
        {
            SupportTeam team = new SupportTeam { name = Unique("Team "), mandator = _mandator };
            Get<ISupportTeamManager>("supportTeamManager").SaveSupportTeam(team);
            return team;
        }

        /// <summary>
        /// An active user with the password "secret" (changed now), the given roles (the first one
        /// current) and teams; saved while the given role's holder is the current user.
        /// </summary>
        public User NewUser(Role[] _roles, SupportTeam[] _teams)
        {
            // The password is stored as encrypted by the authentication manager. user.password
            // therefore holds the encrypted value, and the WSSE digest in the login tests is built
            // from it.
            User user = new User
            {
                loginName = Unique("login"), firstName = Unique("First"), lastName = Unique("Last"), email = Unique("mail") + "@example.org",
                password = Get<IUserAuthenticationManager>("userAuthenticationManager").EncryptPassword(Password),
                currentRole = _roles.Length > 0 ? _roles[0] : null
            };
            // Role and team ids go in as ArrayLists. With no roles the current role is null, which
            // the login tests turn into InvalidRole.
            Get<IUserManager>("userManager").SaveUser(user, new ArrayList(_roles.Select(_role => _role.Id).ToList()),
                new ArrayList(_teams.Select(_team => _team.Id).ToList()), null, null);
            return user;
        }

        /// <summary>
        /// Makes a user holding the role the current user of this thread, with the role's rights as
        /// the principal's roles, as the web layer does on each request.
        /// </summary>
        public User ActAs(Role _role, params string[] _rights)
        {
            // A user with a unique login, not saved, that only carries the role and through it the
            // mandator.
            User admin = new User { loginName = Unique("admin"), currentRole = _role };
            Get<IUserContextManager>("userContextManager").CurrentUser = admin;
            // GenericPrincipal's IsInRole answers true for exactly these names, so with none given
            // every right check through the principal fails.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(admin.loginName), _rights);
            // Returned so that a test can give this user a company before it checks rights.
            return admin;
        }

        /// <summary>
        /// Works like the role overload but for an existing user, who keeps his own current role.
        /// </summary>
        public void ActAs(User _user, params string[] _rights)
        {
            Get<IUserContextManager>("userContextManager").CurrentUser = _user;
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(_user.loginName), _rights);
        }
    }

    /// <summary>
    /// J10: customers and companies, PSC cards, countries.
    /// </summary>
    [Collection("context")]
    public class CompanyAndCustomerTests : IDisposable
    {
        private readonly UserArea area;
        private readonly ICompanyManager companies;
        private readonly ICustomerManager customers;

        public CompanyAndCustomerTests(ContextFixture _fixture)
        {
            area = new UserArea(_fixture);
            companies = area.Get<ICompanyManager>("companyManager");
            customers = area.Get<ICustomerManager>("customerManager");
            // Each test runs as a user of a fresh mandator who may see all customers.
            area.ActAs(area.NewRole(area.NewMandator(), false), "Customer.Display.All");
        }

        /// <summary>
        /// xUnit calls Dispose after each test, which returns the thread to the user it had before.
        /// </summary>
        public void Dispose()
        {
            area.Dispose();
        }

        private Company NewCompany(string _name)
        {
            // Every company gets a unique external number and the same city and phone; the
            // customer phone search below relies on that phone.
            Company company = new Company { CompanyName = _name, ExternalCompanyNumber = UserArea.Unique("C"), City = "Berlin", Phone = "+49 30 1234" };
            companies.SaveCompany(company);
            return company;
        }

        [Fact]
        public void J10_ACompanyAndACustomerAreSavedSearchedAndDeleted_WithPscCardsAndCountries()
        {
            string name = UserArea.Unique("Company ");
            Company company = NewCompany(name);
            Assert.Equal(name, companies.GetCompanyById(company.Id).CompanyName);
            ISearch search = companies.CreateSearch();
            // The keyword filter is built with the company meta search and matches the unique
            // name, so exactly one company is found.
            search.AddFilterWithParameter("Keyword", "Keyword", name, area.Get<IMetaSearch>("companyMetaSearch"));
            Assert.Equal(1, companies.PerformCompanySearch(search).Rows.Count);

            Customer customer = new Customer { loginName = UserArea.Unique("cust"), lastName = UserArea.Unique("Customer"), externalContactNumber = UserArea.Unique("K"), company = company };
            customers.SaveCustomer(customer, null);
            Assert.Equal(customer.Id, customers.GetCustomerByExternalContactNumber(customer.externalContactNumber).Id);
            Assert.Equal(1, customers.SearchCustomers(new CustomerSearchParams { LastName = customer.lastName }).Rows.Count);
            // The customer has no phone of his own, yet the phone filter still finds him, so the
            // search matches the phone of the customer's company.
            Assert.Equal(1, customers.SearchCustomers(new CustomerSearchParams { LastName = customer.lastName, Phone = "+49 30 1234" }).Rows.Count);

            // The card numbers are kept as one semicolon-separated string, keyed by the external
            // company number.
            CompanyPSCCards cards = new CompanyPSCCards { externalCompanyNumber = company.ExternalCompanyNumber, cardNumbers = "4711;4712" };
            ICompanyPSCCardsManager pscCards = area.Get<ICompanyPSCCardsManager>("companyPSCCardsManager");
            pscCards.SaveCompanyPSCCards(cards);
            Assert.Equal("4711;4712", pscCards.GetCompanyPSCCardsByExternalCompanyNumber(company.ExternalCompanyNumber).cardNumbers);

            // Every field of the country is unique, so the iso code lookup finds only this one.
            Country country = new Country { boCountryId = UserArea.Unique("CO"), description = UserArea.Unique("Country "), isoCode = UserArea.Unique("I") };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(country);
            Assert.Equal(country.Id, area.Get<ICountryManager>("countryManager").GetByIsoCode(country.isoCode).Id);

            // The customer is deleted before the company. Afterwards neither search finds
            // anything.
            customers.DeleteUser(customer);
            companies.DeleteCompany(company);
            Assert.Equal(0, companies.PerformCompanySearch(search).Rows.Count);
            Assert.Equal(0, customers.SearchCustomers(new CustomerSearchParams { LastName = customer.lastName }).Rows.Count);
        }

        [Fact]
        public void CompanyRelations_ASelfRelationALoopAndASecondEqualRelationAreRefused_ParentsAreReplaced()
        {
            Company grandParent = NewCompany(UserArea.Unique("Grand "));
            Company parent = NewCompany(UserArea.Unique("Parent "));
            Company child = NewCompany(UserArea.Unique("Child "));
            // The first argument becomes the child of the second: parent goes below grandParent,
            // then child below parent.
            companies.CreateCompanyParentRelation(parent, grandParent, null, null, false);
            companies.CreateCompanyParentRelation(child, parent, null, null, false);
            Assert.Equal(parent.Id, companies.GetCompanyRelation(child, parent).ParentCompany.Id);

            // A company cannot be its own parent.
            Assert.False(companies.ValidateRelation(new CompanyRelation { ParentCompany = child, ChildCompany = child }));
            // Putting child above grandParent would close the loop.
            Assert.False(companies.ValidateRelation(new CompanyRelation { ParentCompany = child, ChildCompany = grandParent }));
            // The same relation a second time is not valid.
            Assert.False(companies.ValidateRelation(new CompanyRelation { ParentCompany = parent, ChildCompany = child }));
            // Creating the loop anyway throws ArgumentException.
            Assert.Throws<ArgumentException>(() => companies.CreateCompanyParentRelation(grandParent, child, null, null, false));

            // With the last argument true, the child's existing parent is replaced: the relation
            // to parent is gone and the one to grandParent remains.
            companies.CreateCompanyParentRelation(child, grandParent, null, null, true);
            // A missing relation is reported by an exception, not by null.
            Assert.Throws<EmptyResultDataAccessException>(() => companies.GetCompanyRelation(child, parent));
            Assert.Equal(grandParent.Id, companies.GetCompanyRelation(child, grandParent).ParentCompany.Id);
        }

        [Fact]
        public void CompanyLookups_ByNameNumberAndIds_AndWhatAUserWithoutTheDisplayRightSees()
        {
            string name = UserArea.Unique("Company ");
            Company company = NewCompany(name);
            Company other = NewCompany(UserArea.Unique("Other "));
            // The duplicate check by name returns the matching companies, here only the first one.
            Assert.Equal(company.Id, companies.IsCompanyDuplicate(new Company { CompanyName = name }).Single().Id);
            Assert.Empty(companies.IsCompanyDuplicate(new Company { CompanyName = UserArea.Unique("None ") }));
            Assert.Equal(company.Id, companies.GetCompanyByExternalCompanyNumber(company.ExternalCompanyNumber).Id);
            Assert.Equal(2, companies.GetCompaniesByIds(new List<long> { company.Id, other.Id }).Count);
            // Customer.Display.All lets the current user see the data of any company.
            Assert.True(companies.HasCurrentUserRightToSeeCompanyData(other.Id));

            // A user of another fresh mandator with no rights at all.
            User employee = area.ActAs(area.NewRole(area.NewMandator(), false));
            // Without the display right, only the user's own company is visible.
            employee.company = company;
            Assert.True(companies.HasCurrentUserRightToSeeCompanyData(company.Id));
            Assert.False(companies.HasCurrentUserRightToSeeCompanyData(other.Id));

            // Two customers: one in the user's company and one in the other company.
            Customer colleague = new Customer { lastName = UserArea.Unique("Colleague"), company = company }, stranger = new Customer { lastName = UserArea.Unique("Stranger"), company = other };
            customers.SaveCustomer(colleague, null);
            customers.SaveCustomer(stranger, null);
            // With Customer.Display.MyCompany, only customers of the same company are visible.
            area.ActAs(employee, "Customer.Display.MyCompany");
            Assert.True(customers.HasCurrentUserRightToSeeCustomerData(colleague.Id));
            Assert.False(customers.HasCurrentUserRightToSeeCustomerData(stranger.Id));
        }

        [Fact]
        public void Customers_NewOnesAreActiveWithBoIdAndPollParameter_BusinessAssociatesAreFoundOnlyWhenUnique()
        {
            // Although saved as Locked with polling on, the customer is expected back Active, with
            // his id as business id and a generated identification parameter.
            Customer customer = new Customer { lastName = UserArea.Unique("Customer"), email = UserArea.Unique("c") + "@example.org", pollEmails = true, status = Status.Locked };
            customers.SaveCustomer(customer, null);
            Customer loaded = customers.GetCustomerById(customer.Id);
            Assert.Equal(Status.Active, loaded.status);
            Assert.Equal(customer.Id.ToString(), loaded.boUserId);
            Assert.False(string.IsNullOrEmpty(loaded.customerIdentificationParameter));
            Assert.Equal(customer.Id, customers.GetCustomerByEMail(customer.email).Id);

            Customer contact = new Customer { lastName = UserArea.Unique("Contact"), externalBusinessAssociateNumber = UserArea.Unique("BA") };
            // A business associate is the customer whose external contact number equals the
            // contact's external business associate number. None exists yet.
            Assert.Null(customers.GetBusinessAssociateForCustomer(contact));
            Customer associate = new Customer { lastName = UserArea.Unique("Associate"), externalContactNumber = contact.externalBusinessAssociateNumber };
            customers.SaveCustomer(associate, null);
            // Exactly one match is returned.
            Assert.Equal(associate.Id, customers.GetBusinessAssociateForCustomer(contact).Id);
            // A second customer with the same number makes the match ambiguous, and the lookup
            // gives null.
            customers.SaveCustomer(new Customer { lastName = UserArea.Unique("Twin"), externalContactNumber = contact.externalBusinessAssociateNumber }, null);
            Assert.Null(customers.GetBusinessAssociateForCustomer(contact));
        }

        [Fact]
        public void PscCardsAndCountries_SeveralCardsOfANumberAreListedButNotLoadedAsOne_CountriesByLocaleDescriptionAndCode()
        {
            ICompanyPSCCardsManager pscCards = area.Get<ICompanyPSCCardsManager>("companyPSCCardsManager");
            string number = UserArea.Unique("N");
            CompanyPSCCards first = new CompanyPSCCards { externalCompanyNumber = number, cardNumbers = "1" };
            pscCards.SaveCompanyPSCCards(first);
            // Two card rows share one external company number.
            pscCards.SaveCompanyPSCCards(new CompanyPSCCards { externalCompanyNumber = number, cardNumbers = "2" });
            // The list returns both rows, "1" before "2".
            Assert.Equal(new[] { "1", "2" }, pscCards.GetCompanyPSCCardsListByExternalCompanyNumber(number).Cast<CompanyPSCCards>().Select(_cards => _cards.cardNumbers));
            // Loading a single row for a number that has two rows throws instead of picking one.
            Assert.Throws<IncorrectResultSizeDataAccessException>(() => pscCards.GetCompanyPSCCardsByExternalCompanyNumber(number));
            // The sort column and direction are passed as strings.
            DataTable all = pscCards.SearchAllCompanyPSCCards("cardNumbers", "DESC");
            Assert.Contains(all.Rows.Cast<DataRow>(), _row => number.Equals(_row["externalCompanyNumber"]));
            pscCards.DeleteCompanyPSCCards(first);
            // With one row left, the single lookup works.
            Assert.Equal("2", pscCards.GetCompanyPSCCardsByExternalCompanyNumber(number).cardNumbers);
            // A sort argument that is not a plain column name is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => pscCards.SearchAllCompanyPSCCards("cardNumbers; DROP TABLE tbCompany", "ASC"));

            IPersistenceTemplate template = area.Get<IPersistenceTemplate>("persistenceTemplate");
            ICountryManager countries = area.Get<ICountryManager>("countryManager");
            Country country = new Country { boCountryId = UserArea.Unique("CO"), description = UserArea.Unique("Country "), isoCode = UserArea.Unique("I") };
            template.SaveObject(country);
            // The locale points to the country, so the country is found through the locale's
            // business id.
            Locale locale = new Locale { boLocaleId = UserArea.Unique("L"), country = country };
            template.SaveObject(locale);
            Assert.Equal(country.Id, countries.GetByBoLocaleId(locale.boLocaleId).Id);
            Assert.Equal(country.Id, countries.GetByCountryDescription(country.description).Id);
            Assert.Equal(country.Id, countries.GetByBoCountryId(country.boCountryId).Id);
            Assert.Contains(countries.GetAllCountries().Cast<Country>(), _country => _country.Id == country.Id);
            // An unknown iso code throws, as single lookups do throughout these tests.
            Assert.Throws<EmptyResultDataAccessException>(() => countries.GetByIsoCode(UserArea.Unique("none")));
        }
    }

    /// <summary>
    /// J11: users, roles, rights, teams, unavailability, personalization, page state, saved searches.
    /// </summary>
    [Collection("context")]
    public class UserAndRoleTests : IDisposable
    {
        private readonly UserArea area;
        private readonly IUserManager users;
        private readonly Mandator mandator;
        private readonly Right right;
        private readonly Role role;
        private readonly SupportTeam team;

        public UserAndRoleTests(ContextFixture _fixture)
        {
            area = new UserArea(_fixture);
            users = area.Get<IUserManager>("userManager");
            mandator = area.NewMandator();
            // The right's business id starts with "Case.Create." and ends in a unique tail, so
            // rights from different tests don't match.
            right = area.NewRight("Case.Create.");
            role = area.NewRole(mandator, false, right);
            team = area.NewTeam(mandator);
            // The principal gets no rights; these tests work through the managers as a user of the
            // new mandator.
            area.ActAs(role);
        }

        public void Dispose()
        {
            area.Dispose();
        }

        [Fact]
        public void J11_AUserWithRolesRightsTeamsAndAnUnavailability_PersonalizationPageStateAndASavedSearchAreReadBack()
        {
            User user = area.NewUser(new[] { role }, new[] { team });
            Assert.Equal(new[] { role.Id }, area.Get<IUserRoleManager>("userRoleManager").GetAssignedUserRoles(user).Cast<Role>().Select(_role => _role.Id));
            Assert.True(area.Get<IUserRoleManager>("userRoleManager").DoesUserPossessesRight(user, right.boRightId));
            // The rights of a role are listed by their business ids.
            Assert.Equal(new[] { right.boRightId }, area.Get<IUserAuthenticationManager>("userAuthenticationManager").GetRightNamesByRoleID(role.Id));
            Assert.True(area.Get<ISupportTeamManager>("supportTeamManager").IsUserAssignedToSupportTeam(user, team));

            DateTime day = new DateTime(2030, 5, 6);
            // The unavailability is stored for a day at midnight, and asking at 15:00 of that day
            // still finds it.
            area.Get<IUserUnavailabilityManager>("userUnavailabilityManager").SaveUnavailability(new UserUnavailability { User = user, UnavailabilityDate = day, UnavailabilityType = UserUnavailabilityType.Unavailability });
            Assert.Single(area.Get<IUserUnavailabilityManager>("userUnavailabilityManager").GetUnavailability(user.Id, day.AddHours(15)));

            IPersonalizationManager personalization = area.Get<IPersonalizationManager>("personalizationManager");
            // A string array is stored and comes back as an object that casts to string[].
            personalization.SaveData(user, "Grid.Columns", new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, (string[])personalization.LoadData(user, "Grid.Columns"));

            IPageStateManager pageStates = area.Get<IPageStateManager>("pageStateManager");
            string key = UserArea.Unique("page");
            // The page state is a Pair saved under a session and a unique key; restoring by key
            // returns it.
            pageStates.Save(UserArea.Unique("session"), key, new Pair("first", "second"), null);
            Assert.Equal("second", pageStates.RestorePageState(key, null).Second);

            // Saved searches belong to the current user, so the test switches to the new user
            // first. A user search gets the key "User." plus its name.
            area.ActAs(user);
            ISavedSearchManager savedSearches = area.Get<ISavedSearchManager>("savedSearchManager");
            string searchKey = savedSearches.SaveSearch("Mine", users.CreateSearch(), null, null);
            Assert.Equal("User.Mine", searchKey);
            Assert.NotNull(savedSearches.LoadSearch(searchKey, null));
        }

        [Fact]
        public void UserRoles_OnlyTheRolesOfTheCurrentMandatorAreReplaced_CustomersAreOfferedOnlyCustomerRoles()
        {
            IUserRoleManager userRoles = area.Get<IUserRoleManager>("userRoleManager");
            Role otherMandatorsRole = area.NewRole(area.NewMandator(), false);
            Role secondRole = area.NewRole(mandator, false);
            Role customerRole = area.NewRole(mandator, true);
            // The user starts with one role of this mandator and one of another mandator.
            User user = area.NewUser(new[] { role, otherMandatorsRole }, new SupportTeam[0]);

            // Role ids go in as strings. Only the roles of the current mandator are replaced: role
            // gives way to secondRole, while otherMandatorsRole stays.
            userRoles.UpdateAssignedUserRoles(user, new ArrayList { secondRole.Id.ToString() });
            Assert.Equal(new[] { secondRole.Id, otherMandatorsRole.Id }.OrderBy(_id => _id), userRoles.GetAssignedUserRolesOverAllMandators(user).Cast<Role>().Select(_role => _role.Id).OrderBy(_id => _id));
            // Without the over-all-mandators variant, only the current mandator's roles are
            // listed.
            Assert.Equal(new[] { secondRole.Id }, userRoles.GetAssignedUserRoles(user).Cast<Role>().Select(_role => _role.Id));

            // The available roles are the current mandator's roles not yet assigned: role and
            // customerRole, but not secondRole.
            IList available = userRoles.GetAvailableUserRoles(user, userRoles.GetAssignedUserRoles(user));
            Assert.Equal(new[] { role.Id, customerRole.Id }.OrderBy(_id => _id), available.Cast<Role>().Select(_role => _role.Id).OrderBy(_id => _id));
            // A customer is offered only customer roles.
            Assert.Equal(new[] { customerRole.Id }, userRoles.GetAvailableUserRoles(new Customer(), new ArrayList()).Cast<Role>().Select(_role => _role.Id));
        }

        [Fact]
        public void DeletingARole_RemovesItsAssignmentsRightsAndPersonalization_AndClearsItAsCurrentRole()
        {
            Role doomed = area.NewRole(mandator, false, right);
            // doomed is the first role, so it becomes the user's current role.
            User user = area.NewUser(new[] { doomed, role }, new SupportTeam[0]);
            IPersonalizationManager personalization = area.Get<IPersonalizationManager>("personalizationManager");
            // Personalization is saved under the role alone and under the user together with the
            // role.
            personalization.SaveData(doomed, "Layout", "wide");
            personalization.SaveData(user, doomed, "Layout", "narrow");

            // The list mixes a real id with -1, which no role has; the call still succeeds for the
            // real one.
            area.Get<IRoleManager>("roleManager").DeleteRolesById(new ArrayList { doomed.Id, -1L });

            // The role is gone, so loading it throws.
            Assert.Throws<EmptyResultDataAccessException>(() => area.Get<IRoleManager>("roleManager").GetRoleById(doomed.Id));
            Assert.Equal(new[] { role.Id }, area.Get<IUserRoleManager>("userRoleManager").GetAssignedUserRolesOverAllMandators(user).Cast<Role>().Select(_role => _role.Id));
            Assert.Empty(area.Get<IRoleRightManager>("roleRightManager").GetRightsByRoleID(doomed.Id));
            // The deleted role was the current one, so the user's current role is now null.
            Assert.Null(users.GetUserById(user.Id).currentRole);
            // Both personalization entries tied to the role were removed.
            Assert.Null(personalization.LoadData(doomed, "Layout"));
            Assert.Null(personalization.LoadData(user, doomed, "Layout"));
        }

        [Fact]
        public void RolesOfAMandator_AreSearchedByNameAndTheirNamesAreUniquePerMandator()
        {
            IRoleManager roles = area.Get<IRoleManager>("roleManager");
            // The search term is the role name without its first two characters, and still only
            // this role matches.
            Assert.Equal(new[] { role.boRoleId }, roles.SearchRoles(role.boRoleId.Substring(2), "boRoleId", "DESC").Tables[0].Rows.Cast<DataRow>().Select(_row => (string)_row["boRoleId"]));
            // Uniqueness is checked against other roles: with id 0 the name counts as taken, with
            // the role's own id it counts as free.
            Assert.False(roles.ValidateRoleNameToBeUniqueForRoleID(role.boRoleId, 0));
            Assert.True(roles.ValidateRoleNameToBeUniqueForRoleID(role.boRoleId, role.Id));
            // A copy gets the original name with "_2" appended.
            Role copy = roles.CopyRole(role, new ArrayList { right.Id });
            Assert.Equal(role.boRoleId + "_2", roles.GetRoleById(copy.Id).boRoleId);
            // Only this mandator's roles are listed: the original and its copy.
            Assert.Equal(2, roles.GetAllRoles().Count);
            // The available rights leave out the rights passed in.
            Assert.Contains(area.Get<IRoleRightManager>("roleRightManager").GetAvailableRoleRights(new ArrayList()).Cast<Right>(), _right => _right.Id == right.Id);
            Assert.DoesNotContain(area.Get<IRoleRightManager>("roleRightManager").GetAvailableRoleRights(new ArrayList { right }).Cast<Right>(), _right => _right.Id == right.Id);
        }

        [Fact]
        public void UsersByRight_AreThoseWithTheRightInARoleOfTheMandator_NotDeletedOnes()
        {
            User holder = area.NewUser(new[] { role }, new SupportTeam[0]);
            User deleted = area.NewUser(new[] { role }, new SupportTeam[0]);
            // A deleted user keeps his role but must not be listed.
            users.DeleteUser(deleted);
            // This user holds the right through a role of another mandator.
            User elsewhere = area.NewUser(new[] { area.NewRole(area.NewMandator(), false, right) }, new SupportTeam[0]);
            // This user has a role of the mandator, but that role lacks the right.
            area.NewUser(new[] { area.NewRole(mandator, false) }, new SupportTeam[0]);

            // Scoped to the mandator, only holder qualifies.
            Assert.Equal(new[] { holder.Id }, users.GetUsersByRight(right.boRightId, mandator).Cast<User>().Select(_user => _user.Id));
            // With no mandator, the ids of both holders are joined with a comma, holder first.
            Assert.Equal(holder.Id + "," + elsewhere.Id, users.GetUsersIdListByRight(right.boRightId, null));
            DataRow found = users.FindUsersByRight(right.boRightId, mandator).Rows.Cast<DataRow>().Single();
            Assert.Equal(holder.Id, Convert.ToInt64(found["ID"]));
            // The LASTNAME column holds the last name, a space and the first name.
            Assert.Equal(holder.lastName + " " + holder.firstName, found["LASTNAME"]);
        }

        [Fact]
        public void SavingAUser_StampsThePasswordChangeOnlyWhenThePasswordChanges_GivesTheBoId_DeletingIsSoft()
        {
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            // NewUser set a password, so the change date is set.
            DateTime changed = users.GetUserById(user.Id).lastPasswordChangeDate;
            Assert.NotEqual(DateTime.MinValue, changed);
            // The business id is the user id as text.
            Assert.Equal(user.Id.ToString(), users.GetUserById(user.Id).boUserId);
            User loaded = users.GetUserById(user.Id);
            loaded.firstName = "Renamed";
            // Saving again without touching the password leaves the change date as it was.
            users.SaveUser(loaded);
            Assert.Equal(changed, users.GetUserById(user.Id).lastPasswordChangeDate);

            // As with roles, id 0 finds the login name taken and the user's own id finds it free.
            Assert.False(users.ValidateLoginnameToBeUniqueForUserId(user.loginName, 0));
            Assert.True(users.ValidateLoginnameToBeUniqueForUserId(user.loginName, user.Id));

            // The last-name filter is a part of the unique last name, from its fourth character
            // on.
            UserSearchParams byRole = new UserSearchParams { RoleID = role.Id, LastName = user.lastName.Substring(3) };
            Assert.Equal(new[] { user.Id }, users.SearchUsers(byRole).Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbUser_ID"])));
            // Deleting is soft: the row stays, with status Deleted.
            users.DeleteUser(users.GetUserById(user.Id));
            Assert.Equal(Status.Deleted, users.GetUserById(user.Id).status);
            // Searches leave out deleted users unless OmitDeleted is false; this fresh role has
            // only the one user.
            Assert.Equal(0, users.SearchUsers(byRole).Rows.Count);
            Assert.Equal(1, users.SearchUsers(new UserSearchParams { RoleID = role.Id, OmitDeleted = false }).Rows.Count);
        }

        [Fact]
        public void UserSearches_ByAssignmentToATeam_AndTheAddressesOtherUsersAlreadyHave()
        {
            User member = area.NewUser(new[] { role }, new[] { team });
            User other = area.NewUser(new[] { role }, new SupportTeam[0]);
            UserSearchParams ofRole = new UserSearchParams { RoleID = role.Id };
            // Runs one search per assignment filter against the team, restricted to users of the
            // role, and returns the ids sorted.
            Func<string, IEnumerable<long>> search = _filter => users.SearchUsersDependingOnUserAssignment(ofRole, _filter, team.Id, AssignmentUserType.UserAssignment.SupportTeam)
                .Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbUser_ID"])).OrderBy(_id => _id);
            // ASSIGNED gives the team member, UNASSIGNED the other user and ALL both.
            Assert.Equal(new[] { member.Id }, search(AssignmentFilterType.ASSIGNED));
            Assert.Equal(new[] { other.Id }, search(AssignmentFilterType.UNASSIGNED));
            Assert.Equal(new[] { member.Id, other.Id }.OrderBy(_id => _id), search(AssignmentFilterType.ALL));

            // The quick search by the unique last name finds only the member.
            Assert.Equal(new[] { member.Id }, users.PerformUserQuickSearch(users.CreateSearch(), member.lastName, "lastName", "ASC").Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbUser_ID"])));

            string shared = member.email;
            // Of the addresses in the list, those already held by a user other than the one given
            // come back; searched on behalf of other, that is the member's address.
            Assert.Equal(new List<string> { shared }, users.SearchUserEmailsByEmailList("nobody@example.org; " + shared, other.Id));
            // With the member himself excluded, nobody else holds his address.
            Assert.Empty(users.SearchUserEmailsByEmailList(shared, member.Id));
        }

        [Fact]
        public void Substitutes_OnlyUsersWithARoleAreOffered_AndNobodySubstitutesHimself()
        {
            User substitute = area.NewUser(new[] { role }, new SupportTeam[0]);
            User absent = area.NewUser(new[] { role }, new SupportTeam[0]);
            User withoutRole = area.NewUser(new Role[0], new SupportTeam[0]);
            // substitute stands in for absent and for withoutRole.
            users.UpdateAssignedSubstituteUsers(absent, new ArrayList { substitute.Id });
            users.UpdateAssignedSubstituteUsers(withoutRole, new ArrayList { substitute.Id });

            Assert.Equal(new[] { substitute.Id }, users.GetAssignedSubstituteUsers(absent).Cast<User>().Select(_user => _user.Id));
            // Only absent is listed as someone substitute stands in for; withoutRole has no role
            // and is left out.
            Assert.Equal(new[] { absent.Id }, users.GetUsersToSubstitute(substitute).Cast<User>().Select(_user => _user.Id));
            IList available = users.GetAvailableSubstituteUsers(absent, users.GetAssignedSubstituteUsers(absent));
            // Neither the user himself, his current substitute nor a user without a role is
            // offered.
            Assert.DoesNotContain(available.Cast<User>(), _user => _user.Id == absent.Id || _user.Id == substitute.Id || _user.Id == withoutRole.Id);
            // An unsaved user has no substitutes.
            Assert.Empty(users.GetAssignedSubstituteUsers(new User()));
        }

        [Fact]
        public void SupportTeams_AreCopiedWithTheirMembers_AndSearchedByNameAndMembers()
        {
            ISupportTeamManager teams = area.Get<ISupportTeamManager>("supportTeamManager");
            User member = area.NewUser(new[] { role }, new[] { team });
            SupportTeam empty = area.NewTeam(mandator);
            // The copy gets the original name with "_2" appended and the members of the original.
            SupportTeam copy = teams.CopySupportTeam(team);
            Assert.Equal(team.name + "_2", teams.GetSupportTeamById(copy.Id).name);
            Assert.True(teams.IsUserAssignedToSupportTeam(member, copy));
            // The member's team ids are joined with a comma, original first.
            Assert.Equal(team.Id + "," + copy.Id, teams.GetSupportTeamIDListByUser(member));
            // Of this mandator's teams, only the empty one has no members.
            Assert.Equal(new[] { empty.name }, teams.SearchSupportTeamsWithOutUser("name", "ASC").Rows.Cast<DataRow>().Select(_row => (string)_row["name"]));
            // The copy's name contains the original's, so both are found; sorted descending, the
            // copy with its "_2" comes first.
            Assert.Equal(new[] { copy.name, team.name }, teams.SearchSupportTeamsWithLevel(team.name, "name", "DESC").Rows.Cast<DataRow>().Select(_row => (string)_row["name"]));
            // This mandator has three teams: the original, the empty one and the copy.
            Assert.Equal(3, teams.GetSupportTeams().Count);

            IUserSupportTeamManager userTeams = area.Get<IUserSupportTeamManager>("userSupportTeamManager");
            // Updating the assignments replaces them, so the member is now only in the empty team.
            userTeams.UpdateAssignedUserSupportTeams(member, new ArrayList { empty.Id });
            Assert.Equal(new[] { empty.Id }, userTeams.GetAssignedUserSupportTeams(member).Cast<SupportTeam>().Select(_team => _team.Id));
            // The teams he left are available again.
            Assert.Equal(new[] { copy.Id, team.Id }.OrderBy(_id => _id), userTeams.GetAvailableUserSupportTeams(member, userTeams.GetAssignedUserSupportTeams(member)).Cast<SupportTeam>().Select(_team => _team.Id).OrderBy(_id => _id));
        }

        [Fact]
        public void Unavailabilities_OneADayIsFound_OthersInARange_ADeletedOneIsGone()
        {
            IUserUnavailabilityManager unavailabilities = area.Get<IUserUnavailabilityManager>("userUnavailabilityManager");
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            UserUnavailability sick = new UserUnavailability { User = user, UnavailabilityDate = new DateTime(2030, 6, 3), UnavailabilityType = UserUnavailabilityType.Unavailability };
            unavailabilities.SaveUnavailability(sick);
            // The second entry has no type set.
            unavailabilities.SaveUnavailability(new UserUnavailability { User = user, UnavailabilityDate = new DateTime(2030, 6, 5) });
            // Nothing is found on the day between the two entries.
            Assert.Empty(unavailabilities.GetUnavailability(user.Id, new DateTime(2030, 6, 4)));
            // A range covering the month finds both.
            Assert.Equal(2, unavailabilities.GetUnavailabilities(new List<long> { user.Id }, new DateTime(2030, 6, 1), new DateTime(2030, 6, 30)).Count);
            Assert.Equal(2, unavailabilities.GetUnavailabilityDataTable(user).Rows.Count);
            unavailabilities.DeleteUnavailability(sick);
            // After one is deleted, the overload that takes the user returns the remaining one.
            Assert.Single(unavailabilities.GetUnavailability(user));
        }

        [Fact]
        public void Personalization_KeepsEachScopeApart_AndDeletesOneKeyOrAllOfAUser()
        {
            IPersonalizationManager personalization = area.Get<IPersonalizationManager>("personalizationManager");
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            // The same key is stored in four scopes: the user, the user with a role, the user with
            // the mandator, and the role alone.
            personalization.SaveData(user, "Key", "user");
            personalization.SaveData(user, role, "Key", "user and role");
            personalization.SaveData(user, mandator, "Key", "user and mandator");
            personalization.SaveData(role, "Key", "role");
            personalization.SaveData(user, "Other", 42);
            // Saving the key again for the user overwrites the earlier value.
            personalization.SaveData(user, "Key", "user again");

            Assert.Equal("user again", personalization.LoadData(user, "Key"));
            Assert.Equal("user and role", personalization.LoadData(user, role, "Key"));
            Assert.Equal("user and mandator", personalization.LoadData(user, mandator, "Key"));
            Assert.Equal("role", personalization.LoadData(role, "Key"));
            // Nothing was stored for the mandator alone, so null comes back rather than a value
            // from another scope.
            Assert.Null(personalization.LoadData(mandator, "Key"));

            // DeleteData removes only that key, so Other still holds 42.
            personalization.DeleteData(user, "Key");
            Assert.Null(personalization.LoadData(user, "Key"));
            Assert.Equal(42, personalization.LoadData(user, "Other"));
            // DeleteAll removes the user's entries, including the one with the role, but the entry
            // of the role alone stays.
            personalization.DeleteAll(user);
            Assert.Null(personalization.LoadData(user, "Other"));
            Assert.Null(personalization.LoadData(user, role, "Key"));
            Assert.Equal("role", personalization.LoadData(role, "Key"));
        }

        [Fact]
        public void PageStates_AreReadOnce_AndRemovedBySessionAndByAge()
        {
            IPageStateManager pageStates = area.Get<IPageStateManager>("pageStateManager");
            string session = UserArea.Unique("session");
            string key = UserArea.Unique("page");
            // Three states in one session; the third has no state object.
            pageStates.Save(session, key, new Pair(1, 2), null);
            pageStates.Save(session, UserArea.Unique("page"), new Pair(3, 4), null);
            pageStates.Save(session, UserArea.Unique("page"), null, null);
            // LoadPageState reads without removing.
            Assert.Equal(1, pageStates.LoadPageState(key, null).First);
            // RestorePageState returns the state once and removes it, so the second call gets
            // null.
            Assert.NotNull(pageStates.RestorePageState(key, null));
            Assert.Null(pageStates.RestorePageState(key, null));
            // The key is already gone, so Delete reports false.
            Assert.False(pageStates.Delete(key));
            // After the restored key is gone, the session delete is expected to count one row; the
            // save with a null state is not counted.
            Assert.Equal(1, pageStates.DeleteAllOfSession(session));

            string recent = UserArea.Unique("page");
            pageStates.Save(session, recent, new Pair(5, 6), null);
            // An age limit of 1 keeps the state just saved.
            pageStates.CleanupOldPageStateData(1);
            Assert.NotNull(pageStates.LoadPageState(recent, null));
            // A limit of -1 removes at least this fresh state.
            Assert.True(pageStates.CleanupOldPageStateData(-1) >= 1);
            Assert.Null(pageStates.LoadPageState(recent, null));
        }

        [Fact]
        public void SavedSearches_ANameIsTakenOnce_RoleSearchesNeedTheRight_ADeletedSearchIsGone()
        {
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            area.ActAs(user);
            ISavedSearchManager savedSearches = area.Get<ISavedSearchManager>("savedSearchManager");
            savedSearches.SaveSearch("Mine", users.CreateSearch(), null, null);
            // The same name a second time is refused.
            Assert.Throws<SavedSearchExistsException>(() => savedSearches.SaveSearch("Mine", users.CreateSearch(), null, null));
            // Saving for a role needs Search.ManageRoleSearches, which the user lacks here.
            Assert.Throws<SavedSearchNotAccessibleException>(() => savedSearches.SaveSearch("Team", users.CreateSearch(), null, role));

            area.ActAs(user, "Search.ManageRoleSearches");
            // With the right, a role search gets the key "Role." plus its name.
            Assert.Equal("Role.Team", savedSearches.SaveSearch("Team", users.CreateSearch(), null, role));
            Assert.Equal(new[] { "Role.Team", "User.Mine" }, savedSearches.LoadAllSearches().Keys.OrderBy(_key => _key));
            // Deleting the selected search resets the selected key to an empty string.
            savedSearches.SaveSelectedSearchKey("Role.Team");
            savedSearches.DeleteSearch("Role.Team");
            Assert.Equal(string.Empty, savedSearches.LoadSelectedSearchKey());
            Assert.Equal(new[] { "User.Mine" }, savedSearches.LoadAllSearches().Keys);
        }
    }

    /// <summary>
    /// J12: logging in and out with password and WSSE, login history, who is logged in, user context.
    /// </summary>
    [Collection("context")]
    public class LoginTests : IDisposable
    {
        private readonly UserArea area;
        private readonly IUserAuthenticationManager authentication;
        private readonly IUserLoginList loggedIn;
        private readonly Role role;

        public LoginTests(ContextFixture _fixture)
        {
            area = new UserArea(_fixture);
            authentication = area.Get<IUserAuthenticationManager>("userAuthenticationManager");
            loggedIn = area.Get<IUserLoginList>("userLoginList");
            role = area.NewRole(area.NewMandator(), false);
            // Logins run against a fresh mandator, and NewUser below gives each user this role.
            area.ActAs(role);
        }

        public void Dispose()
        {
            area.Dispose();
        }

        /// <summary>
        /// Reads the login export from the given time to one minute past now, then copies only the
        /// rows of the given login name. Clone gives a table with the same columns and no rows, and
        /// ImportRow fills it.
        /// </summary>
        private DataTable History(string _loginName, DateTime _since)
        {
            // The upper bound lies a minute ahead, so rows written just now fall inside the
            // window.
            DataTable logins = area.Get<IUserManager>("userManager").GetRawDataExportUserLogins(_since, DateTime.UtcNow.AddMinutes(1), "dateCreated", "ASC", true);
            DataTable result = logins.Clone();
            foreach (DataRow row in logins.Rows)
            {
                if (_loginName.Equals(row["loginName"])) result.ImportRow(row);
            }
            return result;
        }

        /// <summary>
        /// Builds a UsernameToken header as a client would. The digest is the Base64 of SHA-1 over
        /// the nonce, the creation time and the stored password value, taken as UTF-8 text joined
        /// without separators. The creation time is a parameter so that expired headers can be
        /// built.
        /// </summary>
        private static WsseAuthenticationParams Wsse(User _user, DateTime _created, string _storedPassword)
        {
            string nonce = Guid.NewGuid().ToString("N");
            // The time has seconds precision and no time-zone suffix; callers pass UTC times.
            string created = _created.ToString("yyyy-MM-ddTHH:mm:ss");
            using (SHA1 sha = SHA1.Create())
            {
                string digest = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(nonce + created + _storedPassword)));
                // The header quotes each of its values: Username, PasswordDigest, Nonce and
                // Created.
                return new WsseAuthenticationParams("UsernameToken Username=\"" + _user.loginName + "\", PasswordDigest=\"" + digest + "\", Nonce=\"" + nonce + "\", Created=\"" + created + "\"");
            }
        }

        [Fact]
        public void J12_LogInRightAndWrong_Wsse_LogOut_HistoryAndLoggedInList()
        {
            // One second back from now, so the history window includes this test's logins.
            DateTime since = DateTime.UtcNow.AddSeconds(-1);
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);

            // Two refusals, one of them with a null password, but only one of them is counted as a
            // failed login.
            Assert.Equal(AuthenticationState.InvalidPassword, authentication.LoginUser(user.loginName, "wrong").authenticationState);
            Assert.Equal(AuthenticationState.InvalidPassword, authentication.LoginUser(user.loginName, null).authenticationState);
            Assert.Equal(1, area.Get<IUserManager>("userManager").GetUserById(user.Id).failedLogins);

            // A successful login resets the counter to zero.
            User loggedInUser = authentication.LoginUser(user.loginName, UserArea.Password);
            Assert.Equal(AuthenticationState.SuccessfullyAuthenticated, loggedInUser.authenticationState);
            Assert.Equal(0, area.Get<IUserManager>("userManager").GetUserById(user.Id).failedLogins);
            // Registering a session makes the user count as logged in elsewhere.
            loggedIn.AddUserSession("session-1", loggedInUser);
            Assert.Equal(UserLoginSessionResult.UserHasSessions, authentication.CheckUserHasOtherSessions(loggedInUser));

            // A digest over user.password, the encrypted value stored with the user, is accepted.
            Assert.Equal(AuthenticationState.SuccessfullyAuthenticated, authentication.LoginUserByWsse(Wsse(user, DateTime.UtcNow, user.password)).authenticationState);

            // LogoutUser marks the user object as logged out.
            authentication.LogoutUser(loggedInUser);
            Assert.Equal(AuthenticationState.UserLoggedOut, loggedInUser.authenticationState);
            // Closing all sessions by login name removes the user from the logged-in list.
            authentication.CloseAllUserSessions(user.loginName);
            Assert.False(loggedIn.ContainsUser(user.loginName));
            // The history holds two logins (password and WSSE) and two logouts; the refused
            // attempts add no row to this export.
            Assert.Equal(new[] { "login", "login", "logout", "logout" }, History(user.loginName, since).Rows.Cast<DataRow>().Select(_row => (string)_row["action"]));
        }

        [Fact]
        public void WrongPasswords_AreCountedUntilTheUserIsLocked_ALockedUserStaysOutWithTheRightPassword()
        {
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            // The number of wrong passwords that locks a user comes from the global settings.
            int limit = area.Get<IGlobalSettings>("globalSettings").failedLoginsToDisableUser;
            // limit - 1 wrong passwords are only refused; e.g. with a limit of 3, attempts 1 and 2
            // give InvalidPassword.
            for (int i = 1; i < limit; i++)
            {
                Assert.Equal(AuthenticationState.InvalidPassword, authentication.LoginUser(user.loginName, "wrong").authenticationState);
            }
            // The next wrong password, the one that reaches the limit, locks the user.
            Assert.Equal(AuthenticationState.UserIsLocked, authentication.LoginUser(user.loginName, "wrong").authenticationState);
            User locked = area.Get<IUserManager>("userManager").GetUserById(user.Id);
            Assert.Equal(Status.Locked, locked.status);
            // Locking resets the failed login counter.
            Assert.Equal(0, locked.failedLogins);
            // While the user is locked, both the right password and WSSE are refused.
            Assert.Equal(AuthenticationState.UserIsLocked, authentication.LoginUser(user.loginName, UserArea.Password).authenticationState);
            Assert.Throws<AuthenticationException>(() => authentication.LoginUserByWsse(Wsse(locked, DateTime.UtcNow, locked.password)));
        }

        [Fact]
        public void LoginStates_UnknownOrDeletedName_NoRole_PasswordNeverChanged()
        {
            // An unknown login name.
            Assert.Equal(AuthenticationState.LoginNameDoesNotExist, authentication.LoginUser(UserArea.Unique("nobody"), UserArea.Password).authenticationState);
            IUserManager users = area.Get<IUserManager>("userManager");
            User deleted = area.NewUser(new[] { role }, new SupportTeam[0]);
            users.DeleteUser(deleted);
            // A deleted user is treated as unknown.
            Assert.Equal(AuthenticationState.LoginNameDoesNotExist, authentication.LoginUser(deleted.loginName, UserArea.Password).authenticationState);

            User withoutRole = area.NewUser(new Role[0], new SupportTeam[0]);
            // A user without roles gets InvalidRole.
            Assert.Equal(AuthenticationState.InvalidRole, authentication.LoginUser(withoutRole.loginName, UserArea.Password).authenticationState);

            User fresh = area.NewUser(new[] { role }, new SupportTeam[0]);
            // The password change date is reset, and the user is saved directly through the
            // persistence template.
            fresh.lastPasswordChangeDate = DateTime.MinValue;
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(fresh);
            User loggedIn = authentication.LoginUser(fresh.loginName, UserArea.Password);
            // The login asks for a password change but still sets the current role.
            Assert.Equal(AuthenticationState.PasswordChangeRequired, loggedIn.authenticationState);
            Assert.Equal(role.Id, loggedIn.currentRole.Id);
        }

        [Fact]
        public void Wsse_AWrongDigestAnExpiredHeaderAndAnUnknownUserAreRefused()
        {
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            // A digest over the plain password does not match the stored value.
            Assert.Throws<AuthenticationException>(() => authentication.LoginUserByWsse(Wsse(user, DateTime.UtcNow, UserArea.Password)));
            // A header made ten minutes ago is refused as too old.
            Assert.Throws<AuthenticationException>(() => authentication.LoginUserByWsse(Wsse(user, DateTime.UtcNow.AddMinutes(-10), user.password)));
            // An unknown user name is refused.
            Assert.Throws<AuthenticationException>(() => authentication.LoginUserByWsse(Wsse(new User { loginName = UserArea.Unique("nobody") }, DateTime.UtcNow, user.password)));
        }

        [Fact]
        public void ASessionCheck_StopsTheLoginOfAUserWhoIsLoggedIn_UntilAllHisSessionsAreClosed()
        {
            DateTime since = DateTime.UtcNow.AddSeconds(-1);
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            loggedIn.AddUserSession("a", user);
            loggedIn.AddUserSession("b", user);
            // Entries are keyed by User and hold the session count; the key is matched by login
            // name.
            Assert.Equal(2, loggedIn.GetAllUserAndSessionCount().Cast<DictionaryEntry>().Single(_entry => ((User)_entry.Key).loginName == user.loginName).Value);
            // One session is left, so the user still counts as logged in.
            loggedIn.RemoveUserSession("a", user);
            Assert.True(loggedIn.ContainsUser(user));

            // Passing true checks for other sessions; the login is stopped and leaves no history
            // row.
            User refused = authentication.LoginUser(user.loginName, UserArea.Password, true);
            Assert.Equal(UserLoginSessionResult.UserHasSessions, refused.LoginSessionResult);
            Assert.Equal(0, History(user.loginName, since).Rows.Count);

            // Removing the last session removes the user from the list.
            loggedIn.RemoveUserSession("b", user);
            Assert.DoesNotContain(loggedIn.GetAllUsers().Cast<User>(), _user => _user.loginName == user.loginName);
            User admitted = authentication.LoginUser(user.loginName, UserArea.Password, true);
            Assert.Equal(UserLoginSessionResult.UserHasNoSessions, admitted.LoginSessionResult);
            Assert.Equal(AuthenticationState.SuccessfullyAuthenticated, admitted.authenticationState);
            // The admitted login writes exactly one history row.
            Assert.Equal(1, History(user.loginName, since).Rows.Count);
        }

        [Fact]
        public void ASubstituteLogsInOnlyAsTheUsersHeStandsFor_AndTheCurrentRoleIsChangedToAnAssignedOne()
        {
            Role second = area.NewRole(area.NewMandator(), false);
            User substitute = area.NewUser(new[] { role }, new SupportTeam[0]);
            User absent = area.NewUser(new[] { role, second }, new SupportTeam[0]);
            User stranger = area.NewUser(new[] { role }, new SupportTeam[0]);
            // substitute stands in for absent only.
            area.Get<IUserManager>("userManager").UpdateAssignedSubstituteUsers(absent, new ArrayList { substitute.Id });

            // stranger has no such assignment, so the substitute login is refused.
            Assert.Equal(AuthenticationState.InvalidSubstitute, authentication.LoginAsSubstitute(stranger.loginName, substitute).authenticationState);
            // The substitute login returns the absent user.
            User asAbsent = authentication.LoginAsSubstitute(absent.loginName, substitute);
            Assert.Equal(AuthenticationState.SuccessfullyAuthenticated, asAbsent.authenticationState);
            Assert.Equal(absent.Id, asAbsent.Id);

            // The absent user holds second, so it can become his current role, and the change is
            // stored.
            User changed = authentication.ChangeCurrentUserRole(absent, second.Id);
            Assert.Equal(AuthenticationState.RoleSuccessfullyChanged, changed.authenticationState);
            Assert.Equal(second.Id, area.Get<IUserManager>("userManager").GetUserById(absent.Id).currentRole.Id);
        }

        [Fact]
        public void TheUserContext_HoldsTheCurrentUserOfTheThread_AndRefusesAMissingOne()
        {
            IUserContextManager context = area.Get<IUserContextManager>("userContextManager");
            User user = area.NewUser(new[] { role }, new SupportTeam[0]);
            context.CurrentUser = authentication.LoginUser(user.loginName, UserArea.Password);
            Assert.Equal(user.Id, context.CurrentUser.Id);
            // Reading a null current user throws UserNotFoundException, which UserArea's
            // constructor catches.
            context.CurrentUser = null;
            Assert.Throws<UserNotFoundException>(() => context.CurrentUser);
        }
    }

    /// <summary>
    /// J24: mandators, locales, working hours and holidays, global and sync settings.
    /// </summary>
    [Collection("context")]
    public class TenantAndCalendarTests : IDisposable
    {
        private readonly UserArea area;
        private readonly IWorkingHourManager workingHours;

        public TenantAndCalendarTests(ContextFixture _fixture)
        {
            area = new UserArea(_fixture);
            workingHours = area.Get<IWorkingHourManager>("workingHourManager");
        }

        public void Dispose()
        {
            area.Dispose();
        }

        /// <summary>
        /// A group of a mandator in UTC (time zone index of UTC) working Monday to Friday 08:00-12:00 and 13:00-17:00.
        /// </summary>
        private WorkingHourGroup NewGroup(Mandator _mandator)
        {
            WorkingHourGroup group = new WorkingHourGroup { boWorkingHourGroupId = UserArea.Unique("Group"), mandator = _mandator };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(group);
            foreach (DayOfWeek day in new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday })
            {
                // Only the hours of these values matter to the assertions. Two blocks a weekday
                // leave 12:00 to 13:00 as a break.
                workingHours.SaveWorkingHour(new WorkingHour { weekday = day.ToString(), beginTime = new DateTime(1, 1, 1, 8, 0, 0), endTime = new DateTime(1, 1, 1, 12, 0, 0), workingHourGroup = group });
                workingHours.SaveWorkingHour(new WorkingHour { weekday = day.ToString(), beginTime = new DateTime(1, 1, 1, 13, 0, 0), endTime = new DateTime(1, 1, 1, 17, 0, 0), workingHourGroup = group });
            }
            return group;
        }

        private Mandator NewUtcMandator()
        {
            Mandator mandator = new Mandator { boMandatorId = UserArea.Unique("M"), description = "UTC", timeZone = -2147483568 };
            area.Get<IMandatorManager>("mandatorManager").SaveMandator(mandator);
            return mandator;
        }

        [Fact]
        public void J24_AMandatorLocalesWorkingHoursWithHolidaysAndTheWorkingTimeBetweenTwoDates_GlobalAndSyncSettings()
        {
            Mandator mandator = NewUtcMandator();
            Assert.Equal(mandator.boMandatorId, area.Get<IMandatorManager>("mandatorManager").GetMandatorById(mandator.Id).boMandatorId);

            Locale locale = new Locale { boLocaleId = UserArea.Unique("L") };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(locale);
            // A saved locale is found by its business id.
            Assert.Equal(locale.Id, area.Get<ILocaleManager>("localeManager").GetLocaleByBoId(locale.boLocaleId).Id);

            WorkingHourGroup group = NewGroup(mandator);
            // Monday 2030-05-06 10:00 to Wednesday 2030-05-08 09:00: Monday 2 + 4 hours, Tuesday is a holiday, Wednesday 1 hour.
            workingHours.SaveHoliday(new Holiday { holidayName = "Holiday", holidayDate = new DateTime(2030, 5, 7, 15, 0, 0), workingHourGroup = group });
            Assert.Equal(7 * 60, workingHours.CalculateDateDiff(new DateTime(2030, 5, 6, 10, 0, 0), new DateTime(2030, 5, 8, 9, 0, 0), group));

            ISettingsManager settingsManager = area.Get<ISettingsManager>("settingsManager");
            GlobalSettings settings = settingsManager.LoadGlobalSettings();
            // The global settings row has the business id "default", and saving it back unchanged
            // must succeed.
            Assert.Equal("default", settings.boGlobalSettingsId);
            settingsManager.SaveGlobalSettings(settings);

            ISyncSettingsManager syncSettings = area.Get<ISyncSettingsManager>("syncSettingsManager");
            // A newly created client setting is found again by its client id, with the same seed.
            SyncSettings created = syncSettings.CreateSettings();
            Assert.Equal(created.Seed, syncSettings.LoadByClientId(created.ClientId).Seed);
        }

        [Fact]
        public void TheEndDate_IsWhereTheMinutesRunOutInWorkingHours_SkippingHolidaysAndBreaks()
        {
            WorkingHourGroup group = NewGroup(NewUtcMandator());
            // Monday from 10:00 with 360 minutes: 120 run until 12:00 and 240 from 13:00, ending
            // at 17:00.
            Assert.Equal(new DateTime(2030, 5, 6, 17, 0, 0), workingHours.CalculateEndDate(new DateTime(2030, 5, 6, 10, 0, 0), 6 * 60, group));
            // From 11:00 with 90 minutes: 60 run until the break, then 30 after 13:00, ending at
            // 13:30.
            Assert.Equal(new DateTime(2030, 5, 6, 13, 30, 0), workingHours.CalculateEndDate(new DateTime(2030, 5, 6, 11, 0, 0), 90, group));
            // Friday from 16:00 with 120 minutes: 60 run until 17:00, the weekend is skipped, and
            // 60 more from Monday 08:00 end at 09:00.
            Assert.Equal(new DateTime(2030, 5, 13, 9, 0, 0), workingHours.CalculateEndDate(new DateTime(2030, 5, 10, 16, 0, 0), 2 * 60, group));
            workingHours.SaveHoliday(new Holiday { holidayName = "Holiday", holidayDate = new DateTime(2030, 5, 7), workingHourGroup = group });
            // With Tuesday a holiday, 420 minutes from Monday 10:00: 360 fill Monday, Tuesday is
            // skipped, and 60 from Wednesday 08:00 end at 09:00.
            Assert.Equal(new DateTime(2030, 5, 8, 9, 0, 0), workingHours.CalculateEndDate(new DateTime(2030, 5, 6, 10, 0, 0), 7 * 60, group));
            // Zero minutes return the start itself.
            Assert.Equal(new DateTime(2030, 5, 6, 10, 0, 0), workingHours.CalculateEndDate(new DateTime(2030, 5, 6, 10, 0, 0), 0, group));
        }

        [Fact]
        public void WorkingTime_CountsOnlyWorkingHours_ABlockEndingAtMidnightRunsToTheEndOfTheDay_AGroupWithoutHoursCountsNothing()
        {
            Mandator mandator = NewUtcMandator();
            WorkingHourGroup group = NewGroup(mandator);
            // Monday 11:30 to 12:45: only 11:30 to 12:00 is working time, which gives 30 minutes.
            Assert.Equal(30, workingHours.CalculateDateDiff(new DateTime(2030, 5, 6, 11, 30, 0), new DateTime(2030, 5, 6, 12, 45, 0), group));
            // Saturday 08:00 to Sunday 20:00 contains no working hour.
            Assert.Equal(0, workingHours.CalculateDateDiff(new DateTime(2030, 5, 11, 8, 0, 0), new DateTime(2030, 5, 12, 20, 0, 0), group));
            Assert.True(workingHours.IsWorkingHour(new DateTime(2030, 5, 6, 9, 0, 0), group));
            // Neither the lunch break nor Saturday is working time.
            Assert.False(workingHours.IsWorkingHour(new DateTime(2030, 5, 6, 12, 30, 0), group));
            Assert.False(workingHours.IsWorkingHour(new DateTime(2030, 5, 11, 9, 0, 0), group));

            // A Saturday block from 20:00 that ends at 00:00 runs to the end of the day.
            workingHours.SaveWorkingHour(new WorkingHour { weekday = DayOfWeek.Saturday.ToString(), beginTime = new DateTime(1, 1, 1, 20, 0, 0), endTime = new DateTime(1, 1, 1, 0, 0, 0), workingHourGroup = group });
            // The same weekend span now counts that block: 20:00 to midnight, 240 minutes.
            Assert.Equal(4 * 60, workingHours.CalculateDateDiff(new DateTime(2030, 5, 11, 8, 0, 0), new DateTime(2030, 5, 12, 20, 0, 0), group));
            // Ten weekday blocks plus the Saturday block.
            Assert.Equal(11, workingHours.GetAllWorkingHoursOfGroupInMandatorTimeZone(group).Count);

            WorkingHourGroup empty = new WorkingHourGroup { boWorkingHourGroupId = UserArea.Unique("Empty"), mandator = mandator };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(empty);
            // A group with no working hours yields zero.
            Assert.Equal(0, workingHours.CalculateDateDiff(new DateTime(2030, 5, 6, 8, 0, 0), new DateTime(2030, 5, 7, 8, 0, 0), empty));
        }

        [Fact]
        public void HolidaysAndGroups_AreListedPerGroupAndMandator_AndHolidaysDeleted()
        {
            Mandator mandator = NewUtcMandator();
            WorkingHourGroup group = NewGroup(mandator);
            WorkingHourGroup other = NewGroup(mandator);
            Holiday later = new Holiday { holidayName = "Later", holidayDate = new DateTime(2030, 12, 25), workingHourGroup = group };
            workingHours.SaveHoliday(later);
            workingHours.SaveHoliday(new Holiday { holidayName = "Earlier", holidayDate = new DateTime(2030, 1, 1), workingHourGroup = group });
            // The group's holidays sorted by date, descending; the other group has none.
            Assert.Equal(new[] { "Later", "Earlier" }, workingHours.GetHolidaysInMandatorTimeZone("holidayDate", "DESC", group).Cast<Holiday>().Select(_holiday => _holiday.holidayName));
            Assert.Empty(workingHours.GetHolidaysInMandatorTimeZone(null, null, other));
            // Deleting the later holiday leaves one.
            workingHours.DeleteHoliday(workingHours.GetHolidayById(later.Id));
            Assert.Single(workingHours.GetHolidaysInMandatorTimeZone(null, null, group));

            IWorkingHourGroupManager groups = area.Get<IWorkingHourGroupManager>("workingHourGroupManager");
            Assert.Equal(new[] { group.Id, other.Id }.OrderBy(_id => _id), groups.GetWorkingHourGroupsByMandatorId(mandator.Id).Cast<WorkingHourGroup>().Select(_group => _group.Id).OrderBy(_id => _id));
            // This unsaved role carries the mandator that the group listing below is scoped to.
            area.ActAs(new Role { mandator = mandator });
            // All groups of the mandator except the one given, which leaves only other.
            Assert.Equal(new[] { other.Id }, groups.GetAllWorkingHourGroupsExceptProvidedAndOrderByName(group).Cast<WorkingHourGroup>().Select(_group => _group.Id));
            Assert.Equal(group.boWorkingHourGroupId, groups.GetWorkingHourGroupById(group.Id).boWorkingHourGroupId);
        }

        [Fact]
        public void MandatorsOfAUserAndLocales_AreThoseOfHisRoles_AndAllButTheGivenLocale()
        {
            Mandator first = area.NewMandator();
            Mandator second = area.NewMandator();
            Role firstRole = area.NewRole(first, false);
            area.ActAs(firstRole);
            User user = area.NewUser(new[] { firstRole, area.NewRole(second, false) }, new SupportTeam[0]);
            // Mandator ids come back as int, in the order of the user's roles.
            Assert.Equal(new[] { (int)first.Id, (int)second.Id }, area.Get<IMandatorManager>("mandatorManager").GetAllMandatorIdsOfUser(user));
            Assert.Contains(area.Get<ISettingsManager>("settingsManager").LoadAllMandators().Cast<Mandator>(), _mandator => _mandator.Id == second.Id);

            ILocaleManager locales = area.Get<ILocaleManager>("localeManager");
            Locale locale = new Locale { boLocaleId = UserArea.Unique("L") };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(locale);
            Assert.Contains(locales.GetAllLocalesAndOrderByBoId().Cast<Locale>(), _locale => _locale.Id == locale.Id);
            // The locale passed in is left out of the list.
            Assert.DoesNotContain(locales.GetAllLocalesExceptProvidedAndOrderByBoId(locale).Cast<Locale>(), _locale => _locale.Id == locale.Id);
            Assert.Equal(locale.boLocaleId, locales.GetLocaleById(locale.Id).boLocaleId);
        }

        [Fact]
        public void SyncSettings_EachNewClientGetsALowerSeed_AnUnknownClientHasNone_NothingIsSavedForNull()
        {
            ISyncSettingsManager syncSettings = area.Get<ISyncSettingsManager>("syncSettingsManager");
            SyncSettings first = syncSettings.CreateSettings();
            SyncSettings second = syncSettings.CreateSettings();
            // Each new client gets a lower seed than the one before.
            Assert.True(second.Seed < first.Seed);
            // The increment is negative: -10000.
            Assert.Equal(-10000, second.Increment);
            Assert.Equal(second.ClientId, syncSettings.LoadById(second.Id).ClientId);
            // An unknown client id, or an unknown id, gives null rather than an exception.
            Assert.Null(syncSettings.LoadByClientId(Guid.NewGuid()));
            Assert.Null(syncSettings.LoadById(-1));
            // Saving null is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => syncSettings.Save(null));
        }
    }
}

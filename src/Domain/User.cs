/*
 * Defines a persistent user record: the PersistentClass attribute ties the class to the tbUser
 * table with tbUser_ID as its key, and each property marked PersistentProperty names the column
 * its value is read from and written to. Plain properties hold scalar columns such as names,
 * phones, notification flags and dates. Properties typed as other domain objects carry the FK
 * marker, so their columns hold foreign keys to locale, role, custom attribute header, country,
 * company and technician qualification records. A few properties without the attribute hold login
 * state, substitution targets, roles and support teams. No accessor validates, converts or
 * cross-checks values; every rule about legal values lives outside this class.
 */
using System;
using System.Collections;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Represents a User
    /// </summary>
    [PersistentClass("tbUser", "tbUser_ID")]
    [Serializable]
    public class User : Persistent
    {
        #region Attributes

        /// <summary>
        /// String fields start as string.Empty rather than null, so a freshly constructed User can
        /// be read or concatenated without null checks; a setter can still store null, because none
        /// of them guards against it.
        /// </summary>
        private string _boUserId = string.Empty;
        /// <summary>
        /// The field initializer may refer to DISCRIMINATOR_USER even though the constant is
        /// declared further down, because constants are resolved at compile time; every new User is
        /// therefore tagged "U" until the discriminator setter is called.
        /// </summary>
        private string _discriminator = DISCRIMINATOR_USER;
        private string _loginName = string.Empty;
        private string _password = string.Empty;
        private string _email = string.Empty;
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private string _oldCompanyName = string.Empty;
        private string _street = string.Empty;
        private string _city = string.Empty;
        private string _zipCode = string.Empty;
        private string _businessPhone = string.Empty;
        private string _businessPhone2 = string.Empty;
        private string _businessFax = string.Empty;
        private string _mobilePhone = string.Empty;
        private string _privatePhone = string.Empty;
        private string _privateFax = string.Empty;
        private string _searchPhone = string.Empty;
        private string _searchFax = string.Empty;
        private string _customerIdentificationParameter = string.Empty;
        private string _registrationIdentificationParameter = string.Empty;
        private string _identificationParameter = string.Empty;
        private string _remoteAuthenticationKey = string.Empty;
        private string _remoteAuthenticationId = string.Empty;
        private int _delayMenuOnMouseOver = 0;
        private int _menuOpeningType = 0;
        /// <summary>
        /// Unlike the other int fields, salutation starts at -1 instead of 0, so a user created in
        /// code and never given a salutation can be told apart from one holding the value 0.
        /// </summary>
        private int _salutation = -1;
        /// <summary>
        /// Time zone starts at the raw value 110 and is stored as a plain int; neither the field
        /// nor its property checks the range.
        /// </summary>
        private int _timeZone = 110;
        private int _status = 0;
        private int _failedLogins = 0;
        private string _externalContactNumber = string.Empty;
        private string _externalBusinessAssociateNumber = string.Empty;
        private string _externalDeliveryNumber = string.Empty;
        private string _externalLoginName = string.Empty;
        /// <summary>
        /// The three e-mail flags start as true, while sendError, smsNotification and isAway start
        /// as false, so a new user is opted into e-mail until a caller clears the flags.
        /// </summary>
        private bool _emailNotification = true;
        private bool _escalationEmails = true;
        private bool _pollEmails = true;
        private bool _sendError = false;
        private bool _smsNotification = false;
        private bool _isAway = false;
        private int _userStartPageIncidentDetail = 0;
        private int _userShowMailCompact = 0;
        private int _userCountRowsCompactMode = 0;
        private int _technicianScheduleWeekCount = 0;
        /// <summary>
        /// DateTime.MinValue stands in for "not yet set" on all six date fields; code reading them
        /// should compare against MinValue rather than against null, since DateTime cannot be null.
        /// </summary>
        private DateTime _identificationParameterCreatedDate = DateTime.MinValue;
        private DateTime _lastPasswordChangeDate = DateTime.MinValue;
        private DateTime _lastLoginDate = DateTime.MinValue;
        private DateTime _dateCreated = DateTime.MinValue;
        private DateTime _dateLastChanged = DateTime.MinValue;
        private DateTime _dateLastImported = DateTime.MinValue;
        /// <summary>
        /// These reference fields start as null; they are filled only through their virtual
        /// properties, which map to foreign key columns.
        /// </summary>
        private Locale _locale;
        private Role _currentRole;
        private CustomAttributeHeader _customAttributeHeader;
        private Country _country;
        private Company _company;
        private string _authenticationState = String.Empty;
        /// <summary>
        /// The substitution list starts as an empty ArrayList, so callers can add to it right away;
        /// assigning null through the setter replaces it, and later reads then return null.
        /// </summary>
        private IList _usersToSubstitute = new ArrayList();
        private UserLoginSessionResult loginSessionResult;
        /// <summary>
        /// Unlike usersToSubstitute, roles and supportTeams start as null, so callers must test for
        /// null before enumerating them until something assigns a list.
        /// </summary>
        private ArrayList _roles = null;
        private ArrayList _supportTeams = null;
        private TechnicianQualification _qualification;

        #endregion

        #region Constants

        /// <summary>
        /// SendOwnActionMail_SystemDefault has no initializer, so it holds the int default 0; that
        /// equals the default of the SendOwnActionMail auto-property, so a new User reads as
        /// "system default" (0) rather than Enabled (1) or Disabled (2).
        /// </summary>
        public static int SendOwnActionMail_SystemDefault;
        public static int SendOwnActionMail_Enabled = 1;
        public static int SendOwnActionMail_Disabled = 2;

        #endregion

        #region Constructors

        /// <summary>
        /// This value is the discriminator's initial value; a caller that stores a different
        /// discriminator, for example to mark a specialised record, must set it explicitly after
        /// construction.
        /// </summary>
        public const string DISCRIMINATOR_USER = "U";

        /// <summary>
        /// The constructor does no work; all initial state comes from the field initializers above,
        /// which run before its body.
        /// </summary>
        public User()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// boUserId is a separate string column from the tbUser_ID key named on the class
        /// attribute; setting it does not change the record's key.
        /// </summary>
        [PersistentProperty("boUserId")]
        public string boUserId
        {
            get { return _boUserId; }
            set { _boUserId = value; }
        }

        [PersistentProperty("discriminator")]
        public string discriminator
        {
            get { return _discriminator; }
            set { _discriminator = value; }
        }

        [PersistentProperty("loginName")]
        public string loginName
        {
            get { return _loginName; }
            set { _loginName = value; }
        }

        /// <summary>
        /// The setter stores the given string unchanged in the password column; any transformation
        /// of the value has to happen before it is assigned.
        /// </summary>
        [PersistentProperty("password")]
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// failedLogins is a plain counter with no increment or reset logic here; whatever checks
        /// or resets it must write the new value back through this setter.
        /// </summary>
        [PersistentProperty("failedLogins")]
        public int failedLogins
        {
            get { return _failedLogins; }
            set { _failedLogins = value; }
        }

        [PersistentProperty("timeZone")]
        public int timeZone
        {
            get { return _timeZone; }
            set { _timeZone = value; }
        }

        [PersistentProperty("lastPasswordChangeDate")]
        public DateTime lastPasswordChangeDate
        {
            get { return _lastPasswordChangeDate; }
            set { _lastPasswordChangeDate = value; }
        }

        /// <summary>
        /// lastLoginDate stays at DateTime.MinValue until a caller assigns it, so MinValue on a
        /// loaded record means the column held that value or nothing ever set it.
        /// </summary>
        [PersistentProperty("lastLoginDate")]
        public DateTime lastLoginDate
        {
            get { return _lastLoginDate; }
            set { _lastLoginDate = value; }
        }

        [PersistentProperty("status")]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        [PersistentProperty("email")]
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }

        [PersistentProperty("identificationParameter")]
        public string identificationParameter
        {
            get { return _identificationParameter; }
            set { _identificationParameter = value; }
        }

        [PersistentProperty("remoteAuthenticationKey")]
        public string remoteAuthenticationKey
        {
            get { return _remoteAuthenticationKey; }
            set { _remoteAuthenticationKey = value; }
        }

        [PersistentProperty("remoteAuthenticationId")]
        public string remoteAuthenticationId
        {
            get { return _remoteAuthenticationId; }
            set { _remoteAuthenticationId = value; }
        }

        [PersistentProperty("delayMenuOnMouseOver")]
        public int delayMenuOnMouseOver
        {
            get { return _delayMenuOnMouseOver; }
            set { _delayMenuOnMouseOver = value; }
        }

        [PersistentProperty("menuOpeningType")]
        public int menuOpeningType
        {
            get { return _menuOpeningType; }
            set { _menuOpeningType = value; }
        }

        [PersistentProperty("identificationParameterCreatedDate")]
        public DateTime identificationParameterCreatedDate
        {
            get { return _identificationParameterCreatedDate; }
            set { _identificationParameterCreatedDate = value; }
        }

        [PersistentProperty("registrationIdentificationParameter")]
        public string registrationIdentificationParameter
        {
            get { return _registrationIdentificationParameter; }
            set { _registrationIdentificationParameter = value; }
        }

        [PersistentProperty("externalContactNumber")]
        public string externalContactNumber
        {
            get { return _externalContactNumber; }
            set { _externalContactNumber = value; }
        }

        [PersistentProperty("externalBusinessAssociateNumber")]
        public string externalBusinessAssociateNumber
        {
            get { return _externalBusinessAssociateNumber; }
            set { _externalBusinessAssociateNumber = value; }
        }

        [PersistentProperty("externalDeliveryNumber")]
        public string externalDeliveryNumber
        {
            get { return _externalDeliveryNumber; }
            set { _externalDeliveryNumber = value; }
        }

        [PersistentProperty("externalLoginName")]
        public string externalLoginName
        {
            get { return _externalLoginName; }
            set { _externalLoginName = value; }
        }

        [PersistentProperty("sendError")]
        public bool sendError
        {
            get { return _sendError; }
            set { _sendError = value; }
        }

        /// <summary>
        /// The getter returns -1 for a user whose salutation was never assigned, per the field
        /// initializer, so code that indexes a list with this value must handle the negative case.
        /// </summary>
        [PersistentProperty("salutation")]
        public int salutation
        {
            get { return _salutation; }
            set { _salutation = value; }
        }

        [PersistentProperty("firstName")]
        public string firstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        [PersistentProperty("lastName")]
        public string lastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        [PersistentProperty("oldCompanyName")]
        public string oldCompanyName
        {
            get { return _oldCompanyName; }
            set { _oldCompanyName = value; }
        }

        [PersistentProperty("street")]
        public string street
        {
            get { return _street; }
            set { _street = value; }
        }

        [PersistentProperty("city")]
        public string city
        {
            get { return _city; }
            set { _city = value; }
        }

        [PersistentProperty("zipCode")]
        public string zipCode
        {
            get { return _zipCode; }
            set { _zipCode = value; }
        }

        [PersistentProperty("businessPhone")]
        public string businessPhone
        {
            get { return _businessPhone; }
            set { _businessPhone = value; }
        }

        [PersistentProperty("businessPhone2")]
        public string businessPhone2
        {
            get { return _businessPhone2; }
            set { _businessPhone2 = value; }
        }

        [PersistentProperty("businessFax")]
        public string businessFax
        {
            get { return _businessFax; }
            set { _businessFax = value; }
        }

        [PersistentProperty("mobilePhone")]
        public string mobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }

        [PersistentProperty("privatePhone")]
        public string privatePhone
        {
            get { return _privatePhone; }
            set { _privatePhone = value; }
        }

        [PersistentProperty("privateFax")]
        public string privateFax
        {
            get { return _privateFax; }
            set { _privateFax = value; }
        }

        /// <summary>
        /// searchPhone and searchFax are independent columns; assigning businessPhone or
        /// businessFax does not update them, so any caller that changes a phone number must also
        /// set these if they are meant to follow it.
        /// </summary>
        [PersistentProperty("searchPhone")]
        public string searchPhone
        {
            get { return _searchPhone; }
            set { _searchPhone = value; }
        }

        [PersistentProperty("searchFax")]
        public string searchFax
        {
            get { return _searchFax; }
            set { _searchFax = value; }
        }

        /// <summary>
        /// Each notification flag maps to its own column and defaults to the value set on its
        /// field, so a record built in code and saved without touching them stores true for the
        /// e-mail flags and false for SMS.
        /// </summary>
        [PersistentProperty("emailNotification")]
        public bool emailNotification
        {
            get { return _emailNotification; }
            set { _emailNotification = value; }
        }

        [PersistentProperty("escalationEmails")]
        public bool escalationEmails
        {
            get { return _escalationEmails; }
            set { _escalationEmails = value; }
        }

        [PersistentProperty("pollEmails")]
        public bool pollEmails
        {
            get { return _pollEmails; }
            set { _pollEmails = value; }
        }

        [PersistentProperty("smsNotification")]
        public bool smsNotification
        {
            get { return _smsNotification; }
            set { _smsNotification = value; }
        }

        [PersistentProperty("customerIdentificationParameter")]
        public string customerIdentificationParameter
        {
            get { return _customerIdentificationParameter; }
            set { _customerIdentificationParameter = value; }
        }

        /// <summary>
        /// The accessors never set dateCreated, dateLastChanged or dateLastImported themselves;
        /// they stay at MinValue unless a caller or the loading code assigns them.
        /// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }

        [PersistentProperty("dateLastChanged")]
        public DateTime dateLastChanged
        {
            get { return _dateLastChanged; }
            set { _dateLastChanged = value; }
        }

        [PersistentProperty("dateLastImported")]
        public DateTime dateLastImported
        {
            get { return _dateLastImported; }
            set { _dateLastImported = value; }
        }

        [PersistentProperty("isAway")]
        public bool isAway
        {
            get { return _isAway; }
            set { _isAway = value; }
        }

        /// <summary>
        /// The column is named ownActionMail while the property is SendOwnActionMail, so the
        /// attribute string, not the property name, decides the column; values are meant to be
        /// compared with the three static SendOwnActionMail_ fields.
        /// </summary>
        [PersistentProperty("ownActionMail")]
        public int SendOwnActionMail
        {
            get; set;
        }

        [PersistentProperty("userStartPageIncidentDetail")]
        public int userStartPageIncidentDetail
        {
            get { return _userStartPageIncidentDetail; }
            set { _userStartPageIncidentDetail = value; }
        }

        [PersistentProperty("userShowMailCompact")]
        public int userShowMailCompact
        {
            get { return _userShowMailCompact; }
            set { _userShowMailCompact = value; }
        }

        [PersistentProperty("userCountRowsCompactMode")]
        public int userCountRowsCompactMode
        {
            get { return _userCountRowsCompactMode; }
            set { _userCountRowsCompactMode = value; }
        }

        [PersistentProperty("technicianScheduleWeekCount")]
        public int technicianScheduleWeekCount
        {
            get { return _technicianScheduleWeekCount; }
            set { _technicianScheduleWeekCount = value; }
        }

        /// <summary>
        /// Type = PersistentProperty.FK marks the tbLocale_ID column as a foreign key, and the
        /// property exposes the referenced Locale object; it is null on a new User until assigned.
        /// </summary>
        [PersistentProperty("tbLocale_ID", Type = PersistentProperty.FK)]
        public virtual Locale locale
        {
            get { return _locale; }
            set { _locale = value; }
        }

        /// <summary>
        /// currentRole holds a single Role through the tbRole_ID key, separate from the roles list
        /// below, which has no persistence attribute; assigning one does not update the other.
        /// </summary>
        [PersistentProperty("tbRole_ID", Type = PersistentProperty.FK)]
        public virtual Role currentRole
        {
            get { return _currentRole; }
            set { _currentRole = value; }
        }

        [PersistentProperty("tbCustomAttributeHeader_ID", Type = PersistentProperty.FK)]
        public virtual CustomAttributeHeader customAttributeHeader
        {
            get { return _customAttributeHeader; }
            set { _customAttributeHeader = value; }
        }

        [PersistentProperty("tbCountry_ID", Type = PersistentProperty.FK)]
        public virtual Country country
        {
            get { return _country; }
            set { _country = value; }
        }

        [PersistentProperty("tbCompany_ID", Type = PersistentProperty.FK)]
        public virtual Company company
        {
            get { return _company; }
            set { _company = value; }
        }

        [PersistentProperty("tbTechnicianQualification_ID", Type = PersistentProperty.FK)]
        public virtual TechnicianQualification qualification
        {
            get { return _qualification; }
            set { _qualification = value; }
        }

        /// <summary>
        /// authenticationState carries no PersistentProperty attribute, so the attribute mapping
        /// does not cover it; it starts empty and holds whatever string the caller assigns.
        /// </summary>
        public string authenticationState
        {
            get { return _authenticationState; }
            set { _authenticationState = value; }
        }

        /// <summary>
        /// a user can substitute other users
        /// </summary>
        public IList usersToSubstitute
        {
            // The getter returns the stored list itself, so items added to the returned IList
            // appear in this User without a call to the setter.
            get { return _usersToSubstitute; }
            set { _usersToSubstitute = value; }
        }

        /// <summary>
        /// LoginSessionResult has no persistence attribute and no initializer, so it is null until
        /// a caller assigns the result object.
        /// </summary>
        public UserLoginSessionResult LoginSessionResult
        {
            get { return loginSessionResult; }
            set { loginSessionResult = value; }
        }

        /// <summary>
        /// supportTeams returns null until something assigns a list; it has no persistence
        /// attribute, so whatever fills it does so outside the attribute mapping.
        /// </summary>
        public ArrayList supportTeams
        {
            get { return _supportTeams; }
            set { _supportTeams = value; }
        }

        /// <summary>
        /// roles, like supportTeams, starts as null and is exposed as the stored ArrayList itself,
        /// so changes made through the returned list change this User's list.
        /// </summary>
        public ArrayList roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        #endregion
    }

}

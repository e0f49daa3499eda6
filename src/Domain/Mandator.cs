/*
 * Holds the persisted settings of a mandator row in tbMandator: strings, flags, integers and an FK
 * link to a default Locale. Most properties pass straight through to a field and carry
 * PersistentProperty. roles and supportTeams have no attribute, so getPersistenPropertyAttributes
 * does not report them. WordTemplatePath is the one setter with logic: it resolves a leading "~\"
 * or "~/" against the application base directory and keeps the path only when that directory
 * exists.
 */
using System;
using System.Collections;

using CalsaVel.Domain.PersistenceSupport;

using Spring.Core.TypeConversion;

namespace CalsaVel.Domain
{
    [ Serializable ]
    [ PersistentClass( "tbMandator", "tbMandator_ID" ) ]
    public class Mandator : Persistent
    {
        private string _boMandatorId = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// _timeZone starts at 110 and _defaultCaseCommunicationMode at 3 rather than 0, so a new,
        /// unsaved instance carries these values until something sets them.
        /// </summary>
        private int _timeZone = 110;
        private Locale _defaultLocale;
        private string _applicationLogoURL = string.Empty;
        private string _applicationLeftLogoURL = string.Empty;
        private string _applicationLogoBgColor = string.Empty;
        private string _defaultEmail = string.Empty;
        private int _defaultCaseCommunicationMode = 3;
        private bool _showCustomerAssociateInIncident;
        private int _maxOccupationLevel;
        private int _startPageIncidentDetail;
        private int _showMailCompact;
        private int _countRowsCompactMode;
        private bool displayAllServicesInServiceCall;
        private bool forceFinishDateForStatusOnHold;
        private bool enableConfigurationItemAutoSearch;
        private bool resumeEscalationByClosingProblems;
        private string wordTemplatePath;
        private ArrayList _roles;
        private ArrayList _supportTeams;

        #region Constructor

        public Mandator()
        {
        }

        #endregion

        #region Properties

        [ PersistentProperty( "boMandatorId" ) ]
        public string boMandatorId
        {
            get { return _boMandatorId; }
            set { _boMandatorId = value; }
        }

        [ PersistentProperty( "description" ) ]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ PersistentProperty( "timeZone" ) ]
        public int timeZone
        {
            get { return _timeZone; }
            set { _timeZone = value; }
        }

        /// <summary>
        /// Type = FK makes this a foreign-key property; properties left at the default FIELD (0)
        /// are plain columns.
        /// </summary>
        [ PersistentProperty( "tbLocale_ID", Type = PersistentProperty.FK ) ]
        public virtual Locale defaultLocale
        {
            get { return _defaultLocale; }
            set
            {
                _defaultLocale = value;
            }
        }

        [ PersistentProperty( "applicationLogoURL" ) ]
        public string applicationLogoURL
        {
            get { return _applicationLogoURL; }
            set { _applicationLogoURL = value; }
        }

        [ PersistentProperty( "applicationLeftLogoURL" ) ]
        public string applicationLeftLogoURL
        {
            get { return _applicationLeftLogoURL; }
            set { _applicationLeftLogoURL = value; }
        }

        [ PersistentProperty( "applicationLogoBgColor" ) ]
        public string applicationLogoBgColor
        {
            get { return _applicationLogoBgColor; }
            set { _applicationLogoBgColor = value; }
        }

        /// <summary>
        /// DefaultEmail used by Incident and Workcall
        /// </summary>
        [ PersistentProperty( "defaultEmail" ) ]
        public string defaultEmail
        {
            get { return _defaultEmail; }
            set { _defaultEmail = value; }
        }

        /// <summary>
        /// Specifies the default communication mode for documents
        /// </summary>
        [ PersistentProperty( "defaultCaseCommunicationMode" ) ]
        public int defaultCaseCommunicationMode
        {
            get { return _defaultCaseCommunicationMode; }
            set { _defaultCaseCommunicationMode = value; }
        }

        [ PersistentProperty( "showCustomerAssociateInIncident" ) ]
        public bool showCustomerAssociateInIncident
        {
            get { return _showCustomerAssociateInIncident; }
            set { _showCustomerAssociateInIncident = value; }
        }

        [ PersistentProperty( "maxOccupationLevel" ) ]
        public int maxOccupationLevel
        {
            get { return _maxOccupationLevel; }
            set { _maxOccupationLevel = value; }
        }

        [ PersistentProperty( "startPageIncidentDetail" ) ]
        public int startPageIncidentDetail
        {
            get { return _startPageIncidentDetail; }
            set { _startPageIncidentDetail = value; }
        }

        [ PersistentProperty( "showMailCompact" ) ]
        public int showMailCompact
        {
            get { return _showMailCompact; }
            set { _showMailCompact = value; }
        }

        [ PersistentProperty( "countRowsCompactMode" ) ]
        public int countRowsCompactMode
        {
            get { return _countRowsCompactMode; }
            set { _countRowsCompactMode = value; }
        }

        /// <summary>
        /// The property name is PascalCase while the column string stays lowercase. The attribute
        /// scan stores the property name separately as TransientName, so the two need not match
        /// (see also SendOwnActionMail mapped to "ownActionMail").
        /// </summary>
        [PersistentProperty("displayAllServicesInServiceCall")]
        public bool DisplayAllServicesInServiceCall
        {
            get { return displayAllServicesInServiceCall; }
            set { displayAllServicesInServiceCall = value; }
        }

        [PersistentProperty("forceFinishDateForStatusOnHold")]
        public bool ForceFinishDateForStatusOnHold
        {
            get { return forceFinishDateForStatusOnHold; }
            set { forceFinishDateForStatusOnHold = value; }
        }

        /// <summary>
        /// This is an auto-property with no explicit field. The attribute scan still finds it
        /// because it walks public instance properties, not fields.
        /// </summary>
        [ PersistentProperty( "setPrivateFlagForIncidentCommentsAndAttachments" ) ]
        public bool SetPrivateFlagForIncidentCommentsAndAttachments { get; set; }

        [PersistentProperty("enableConfigurationItemAutoSearch")]
        public bool EnableConfigurationItemAutoSearch 
        { 
            get { return enableConfigurationItemAutoSearch; } 
            set { enableConfigurationItemAutoSearch = value; } 
        }

        [PersistentProperty("resumeEscalationByClosingProblems")]
        public bool ResumeEscalationByClosingProblems
        {
            get { return resumeEscalationByClosingProblems; }
            set { resumeEscalationByClosingProblems = value; }
        }

        /// <summary>
        /// Unlike the field-backed strings, this auto-property starts as null, not as an empty
        /// string.
        /// </summary>
        [PersistentProperty("incidentPrefix")]
        public string IncidentPrefix { get; set; }

        /// <summary>
        /// The value read back is either null or a directory path that existed when it was
        /// assigned.
        /// </summary>
        [PersistentProperty( "wordTemplatePath" )]
        public string WordTemplatePath
        {
            get { return wordTemplatePath; }
            set
            {
                // Assigned first so the checks below work on, and overwrite, the new value in
                // place.
                wordTemplatePath = value;

                // A null value skips all resolution and stays null.
                if( wordTemplatePath != null )
                {
                    if( ( wordTemplatePath.StartsWith( "~\\" ) ) || ( wordTemplatePath.StartsWith( "~/" ) ) )
                    {
                        // Strips the tilde prefix, then anchors the rest at the application base
                        // directory. For example, "~/Templates" becomes "Templates" and then
                        // "<BaseDirectory>\Templates".
                        wordTemplatePath = wordTemplatePath.Replace( "~\\", string.Empty ).Replace( "~/", string.Empty );
                        wordTemplatePath = System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory, wordTemplatePath );
                    }

                    // Any path that is not an existing directory becomes null. A relative path
                    // without the tilde prefix is not combined here, so Directory.Exists resolves
                    // it against the process's current directory.
                    wordTemplatePath = System.IO.Directory.Exists( wordTemplatePath ) ? wordTemplatePath : null;
                }
            }
        }

        /// <summary>
        /// No PersistentProperty attribute, so the attribute scan skips it. The list is null until
        /// assigned.
        /// </summary>
        public ArrayList roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        /// <summary>
        /// Like roles, this list is unmapped by the attribute scan and null until assigned.
        /// </summary>
        public ArrayList supportTeams
        {
            get { return _supportTeams; }
            set { _supportTeams = value; }
        }

        [ PersistentProperty( "sendCaseUpdateMailsOnlyToOwner" ) ]
        public bool SendCaseUpdateMailsOnlyToOwner { get; set; }

        /// <summary>
        /// The column string "ownActionMail" differs from the property name. This only works
        /// because the scan keeps the attribute's name and the property name apart.
        /// </summary>
        [ PersistentProperty( "ownActionMail" ) ]
        public bool SendOwnActionMail { get; set; }

        [PersistentProperty( "entranceMandatory" )]
        public bool EntranceMandatory { get; set; }

        #endregion
    }
}

/*
 * Records and reads the history of support cases. Every Create... method builds an entry through
 * CreateCaseHistoryEntryFromCase, which fills in the acting user, an optional substitute user, the
 * case and a UTC timestamp. The method then sets a resource key in field, plus optional changeText
 * and changeTextFallback values. Finally it calls SaveCaseHistoryEntry, which copies changeText
 * into an empty fallback before passing the entry to the DAO. The lookup and export methods
 * forward straight to the DAO. Both collaborators are injected through write-only properties and
 * must be set before any call, because neither is checked for null.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;

namespace CalsaVel.Service.DefaultImplementation {
    ///<summary>
    /// Manager class used to represent the CaseHistoryEntry object.
    /// Responsible for all CaseHistoryEntry related database operations.
    ///</summary>
    public class CaseHistoryEntryManager : ICaseHistoryEntryManager {

        /// <summary>
        /// Every lookup, save and export in this class goes through this DAO; nothing else in the
        /// class touches the database.
        /// </summary>
        private ICaseHistoryEntryDAO caseHistoryEntryDAO;
        /// <summary>
        /// Source of the current and original user for each new entry, read by
        /// CreateCaseHistoryEntryFromCase and again by the time-tracking helper.
        /// </summary>
        private IUserContextManager userContextManager;

        /// <summary>
        /// Write-only injection point, so the DAO cannot be read back through the class.
        /// </summary>
        public ICaseHistoryEntryDAO CaseHistoryEntryDAO {
            set { caseHistoryEntryDAO = value; }
        }

        public IUserContextManager UserContextManager {
            set { userContextManager = value; }
        }

        ///<summary>
        /// Get the object linked to the given _id from the database.
        ///</summary>
        public CaseHistoryEntry GetCaseHistoryEntryById(Int64 _id) {
            // Forwards the id unchanged. What comes back for an unknown id is decided by the DAO.
            return caseHistoryEntryDAO.LoadById(_id);
        }

        /// <summary>
        /// Picks the entry type by the runtime type of the case. A Problem is searched under the
        /// problem status key with change text "7"; any other case is searched under
        /// "CaseHistory.Status" with "5". The text is compared in the form
        /// CreateCaseHistoryEntryOnCaseStatusChanged stores, the decimal string of caseStatus.
        /// </summary>
        public CaseHistoryEntry GetNewestCaseHistoryEntryForCaseStatusChangeToOnHoldByCase(Case _case) {
            if (_case is Problem) {
                return caseHistoryEntryDAO.LoadNewestCaseHistoryEntryByCaseCaseHistoryEntryTypeAndChangeText(_case, "CaseHistory.Problem.Status", Convert.ToString(7));
            }

            return caseHistoryEntryDAO.LoadNewestCaseHistoryEntryByCaseCaseHistoryEntryTypeAndChangeText(_case, "CaseHistory.Status", Convert.ToString(5));
        }

        /// <summary>
        /// Uses the same Problem/other split as the newest-entry lookup, but asks the DAO for every
        /// status entry of the case rather than one matching a value.
        /// </summary>
        public virtual IList GetCaseHistoryEntriesOfTypeCaseStatusChangedByCase(Case _case) {
            if (_case is Problem) {
                return caseHistoryEntryDAO.LoadCaseHistoryEntriesByCaseAndCaseHistoryEntryType(_case, "CaseHistory.Problem.Status");
            }

            return caseHistoryEntryDAO.LoadCaseHistoryEntriesByCaseAndCaseHistoryEntryType(_case, "CaseHistory.Status");
        }

        ///<summary>
        /// Create or Update an object depending of its PK state.
        ///</summary>
        public void SaveCaseHistoryEntry(CaseHistoryEntry _caseHistoryEntry) {
            // changeTextFallback must not be null here, because Equals is called on it. When it is
            // empty, the fallback takes the change text, so an entry with changeText "42" and
            // fallback "" is stored with both set to "42". A non-empty fallback such as "no
            // fallback" is kept as it is.
            if (_caseHistoryEntry.changeTextFallback.Equals(string.Empty)) {
                _caseHistoryEntry.changeTextFallback = _caseHistoryEntry.changeText;
            }
            caseHistoryEntryDAO.Save(_caseHistoryEntry);
        }

        /// <summary>
        /// The quotation, note and message builders add nothing beyond the case-based defaults; the
        /// public caller sets the field key.
        /// </summary>
        private CaseHistoryEntry CreateCaseHistoryEntryFromCaseQuotation(CaseQuotation _caseQuotation) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_caseQuotation.supportCase);

            return cae;
        }

        private CaseHistoryEntry CreateCaseHistoryEntryFromCaseNote(CaseNote _caseNote) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_caseNote.supportCase);

            return cae;
        }

        /// <summary>
        /// Builds the shared remote form: changeText is "I: " followed by the remote case id, so an
        /// id of 4711 gives "I: 4711". The fallback holds the remote system's display name.
        /// </summary>
        private CaseHistoryEntry CreateCaseHistoryEntryFromRemote(RemoteIncidentRelation _remoteIncidentRelation) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_remoteIncidentRelation.SupportCase);
            cae.changeText = "I: " + _remoteIncidentRelation.RemoteCaseBoId;
            cae.changeTextFallback = _remoteIncidentRelation.RemoteSystemConnection.RemoteSystemDisplayName;
            return cae;
        }

        /// <summary>
        /// Starts from the remote entry and then replaces changeText with the file name, an HTML
        /// line break and the id, e.g. "log.txt&lt;br&gt;I: 4711". The display-name fallback is
        /// kept.
        /// </summary>
        private CaseHistoryEntry CreateCaseHistoryEntryFromRemoteAttachment(String _fileName, RemoteIncidentRelation _remoteIncidentRelation) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromRemote(_remoteIncidentRelation);
            cae.changeText = _fileName + "<br>I: " + _remoteIncidentRelation.RemoteCaseBoId;
            return cae;
        }

        private CaseHistoryEntry CreateCaseHistoryEntryFromMessage(Message _message) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_message.SupportCase);

            return cae;
        }

        /// <summary>
        /// The attachment's file name becomes the change text, so the added and removed attachment
        /// entries both name the file.
        /// </summary>
        private CaseHistoryEntry CreateCaseHistoryEntryFromCaseAttachment(CaseAttachment _caseAttachment) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_caseAttachment.supportCase);
            cae.changeText = _caseAttachment.filename;
            return cae;
        }

        /// <summary>
        /// Common starting point for every entry in this class. It resolves who acted and attaches
        /// the case, and callers then set the field and texts.
        /// </summary>
        protected CaseHistoryEntry CreateCaseHistoryEntryFromCase(Case _case) {
            CaseHistoryEntry cae = new CaseHistoryEntry();

            User originalUser = null;
            User currentUser = null;
            // Both reads share one try block. If OriginalUser throws, CurrentUser is never read
            // and both stay null. If only CurrentUser throws, originalUser is set but no
            // substitute can be recorded.
            try {
                originalUser = userContextManager.OriginalUser;
                currentUser = userContextManager.CurrentUser;
            } catch (UserNotFoundException) {
                //nothing to log, but nothing but swallow the exception
            }

            // Prefers the logged-in user; without one, the case's own user is credited. If both
            // are missing, user is left at whatever a new entry holds.
            if (currentUser != null) {
                cae.user = currentUser;
            } else if (_case != null) {
                cae.user = _case.user;
            }

            // A substitute is recorded only when both users are known and their Ids differ. For
            // example, original Id 3 acting as current Id 8 gives user 8 and substituteUser 3.
            if (originalUser != null && currentUser != null && originalUser.Id != currentUser.Id) {
                cae.substituteUser = originalUser;
            }

            cae.supportCase = _case;
            // Timestamp in UTC; callers may overwrite it, as the case-created method does.
            cae.dateCreated = DateTime.UtcNow;
            return cae;
        }

        public void CreateCaseHistoryEntryOnCaseCreated(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Created";
            // Replaces the build time with the case's own creation date so the created entry lines
            // up with the case.
            cae.dateCreated = _case.dateCreated;
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseDataChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Problem";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnDateConsideredFinishedChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // DateTime.MinValue serves as the "no date" value and produces the cleared key with no
            // texts. Otherwise changeText stores the ticks as digits, and the fallback stores
            // DateTime.ToString, which follows the current culture.
            if (!_case.dateConsideredFinished.Equals(DateTime.MinValue)) {
                cae.field = "CaseHistory.DateConsideredFinished";
                cae.changeText = _case.dateConsideredFinished.Ticks.ToString();
                cae.changeTextFallback = _case.dateConsideredFinished.ToString();
            } else {
                cae.field = "CaseHistory.DateConsideredFinishedCleared";
            }
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnPriorityChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Priority";
            // changeText keeps the internal priority Id, and the fallback keeps boPriorityId
            // converted to text.
            cae.changeText = Convert.ToString(_case.priority.Id);
            cae.changeTextFallback = Convert.ToString(_case.priority.boPriorityId);
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnSupportCategoryChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Category";
            // Same pattern as priority: internal category Id in changeText and boSupportCategoryId
            // in the fallback.
            cae.changeText = Convert.ToString(_case.supportCategory.Id);
            cae.changeTextFallback = Convert.ToString(_case.supportCategory.boSupportCategoryId);
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnCaseLevelChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Level";
            // For the level, the fallback is the level's name rather than a second id.
            cae.changeText = Convert.ToString(_case.supportLevel.Id);
            cae.changeTextFallback = _case.supportLevel.name;
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseStatusChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // Chooses by the discriminator string. Exactly "I" uses the incident status key and
            // CaseStatus names; any other value uses the problem key and ProblemStatus names.
            // changeText is the numeric status in both branches, which is what the status lookups
            // above compare against.
            if (_case.discriminator.Equals("I")) {
            cae.field = "CaseHistory.Status";                
            cae.changeTextFallback = CaseStatus.getName(_case.caseStatus);
            } else {
                cae.field = "CaseHistory.Problem.Status";
                cae.changeTextFallback = ProblemStatus.getName(_case.caseStatus);
            }
            cae.changeText = Convert.ToString(_case.caseStatus);
                SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnUserAssigned(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Assigned";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnUserUnAssigned(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.UnAssigned";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCustomerChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Customer.Changed";
            // Fallback is the customer's last name, with the company name appended in parentheses
            // and no space when a company is set, e.g. "Smith(Northwind)".
            cae.changeText = Convert.ToString(_case.customer.Id);
            cae.changeTextFallback = _case.customer.lastName;
            if (_case.customer.company != null) {
                cae.changeTextFallback = cae.changeTextFallback + "(" + _case.customer.company.CompanyName + ")";
            }
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnOwnerChanged(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Owner.Changed";
            // With no owner, neither text is set and the entry records only that the owner
            // changed. With an owner, the format matches the customer entry.
            if (_case.ownerUser != null) {
                cae.changeText = Convert.ToString(_case.ownerUser.Id);
                cae.changeTextFallback = _case.ownerUser.lastName;
                if (_case.ownerUser.company != null) {
                    cae.changeTextFallback = cae.changeTextFallback + "(" + _case.ownerUser.company.CompanyName + ")";
                }
            }
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnSupportTeamAssigned(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.SupportTeam.Assigned";
            // The team name goes through Convert.ToString, so a null name becomes an empty
            // fallback, and the save step then copies the team Id into it.
            cae.changeText = Convert.ToString(_case.supportTeam.Id);
            cae.changeTextFallback = Convert.ToString(_case.supportTeam.name);
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnSupportTeamUnAssigned(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.SupportTeam.UnAssigned";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseMessageCustomerSet(Case _case, Problem _problem) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.MessageCustomer";
            // changeText holds the Id of the problem passed in, not the case's own Id.
            cae.changeText = Convert.ToString(_problem.Id);
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseMessageCustomerReset(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.MessageCustomerReset";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseRelationAdded(Case _case, Case _relatedCase, int _caseRelation) {
            String resourceKey = String.Empty;

            // Maps relation codes 1 to 4 to parent, child, duplicate-of and has-duplicate keys.
            // Any other value, including 0 or a negative one, falls to "CaseHistory.RelatedTo".
            switch (_caseRelation) {
                case 1: resourceKey = "CaseHistory.ParentOf"; break;
                case 2: resourceKey = "CaseHistory.ChildOf"; break;
                case 3: resourceKey = "CaseHistory.DuplicateOf"; break;
                case 4: resourceKey = "CaseHistory.HasDuplicate"; break;
                default: resourceKey = "CaseHistory.RelatedTo"; break;
            }

            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = resourceKey;
            // The related case's Id is stored as text so the entry can point to the other case.
            cae.changeText = Convert.ToString(_relatedCase.Id);
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnCaseRelationDeleted(Case _case, Case _relatedCase) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.CaseRelationRemoved";
            cae.changeText = Convert.ToString(_relatedCase.Id);
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseRejected(Case _case, string _reason) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Rejected";
            cae.changeText = _reason;
            // A fixed non-empty fallback stops SaveCaseHistoryEntry from copying the rejection
            // reason into it.
            cae.changeTextFallback = "no fallback";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnIncomingMessage(Message _message) {
            // Incoming messages share the "CaseHistory.AddedNote" key with case notes, so the two
            // cannot be told apart by field alone.
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromMessage(_message);
            cae.field = "CaseHistory.AddedNote";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseNoteAdded(CaseNote _caseNote) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCaseNote(_caseNote);
            cae.field = "CaseHistory.AddedNote";
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnRemoteCaseNoteAdded(RemoteIncidentRelation _remoteIncidentRelation) {
            // Note transfers from a remote system keep the "I: " id and display-name texts from
            // the remote builder.
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromRemote(_remoteIncidentRelation);
            cae.field = "CaseHistory.AddedRemoteNote";
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnRemoteCaseAttachmentAdded(String _fileName, RemoteIncidentRelation _remoteIncidentRelation) {
            // The file name and remote id were combined by the builder; this method only adds the
            // key.
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromRemoteAttachment(_fileName, _remoteIncidentRelation);
            cae.field = "CaseHistory.AddedRemoteAttachment";
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnCaseNoteDeleted(CaseNote _caseNote) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCaseNote(_caseNote);
            cae.field = "CaseHistory.RemovedNote";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseAttachmentAdded(CaseAttachment _caseAttachment) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCaseAttachment(_caseAttachment);
            cae.field = "CaseHistory.AddedAttachment";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseAttachmentDeleted(CaseAttachment _caseAttachment) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCaseAttachment(_caseAttachment);
            cae.field = "CaseHistory.RemovedAttachment";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseQuotationCreated(CaseQuotation _caseQuotation) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCaseQuotation(_caseQuotation);
            cae.field = "CaseHistory.AddedQuotation";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseResponseToCustomer(Case _case, string _reason) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.ResponseToCustomer";
            // The reason goes into changeText, and an empty fallback is then filled with the same
            // reason on save.
            cae.changeText = _reason;
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnAutomaticMailSentToCustomer(Case _case, MessageContainer _messageContainer) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.AutomaticMailToCustomer";
            // The mail's subject is the only detail stored; no body content is attached, unlike
            // the mail entry below.
            cae.changeText = _messageContainer.subject;
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnMail(Case _case, string _subject, byte[] _content) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // Subjects over 255 characters are cut to 252 and "..." is appended, giving exactly
            // 255. A 300-character subject becomes 255, while one of exactly 255 is kept. The
            // subject and content must not be null, since Length is read on both.
            string _trimmedSubject = _subject.Length > 255 ? _subject.Substring(0, 252) + "..." : _subject;
            cae.field = "CaseHistory.Messaged";
            cae.changeText = _trimmedSubject;
            cae.content = _content;
            cae.contentType = "text/html";
            cae.size = _content.Length;
            // The trimmed subject also serves as the stored file name for the HTML content.
            cae.filename = _trimmedSubject;
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnSms(Case _case, string _to, string _body) {
            // Recipient and body are HTML-encoded separately, joined by ":<br>" and encoded as
            // UTF-8. size is therefore a byte count, which is larger than the character count when
            // the text contains non-ASCII characters.
            byte[] _content = Encoding.UTF8.GetBytes(System.Web.HttpUtility.HtmlEncode(_to) + ":<br>" + System.Web.HttpUtility.HtmlEncode(_body));
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.SmsMessaged";
            cae.changeText = _to;
            cae.filename = _to;
            cae.content = _content;
            cae.contentType = "text/html";
            cae.size = _content.Length;
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnRelatedProblem(Case _case, Problem _problem) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // Writes the link on the case's history. CreateProblemHistoryEntryOnRelatedIncident
            // writes the opposite side on the problem's history.
            cae.field = "CaseHistory.RelatedProblem";
            cae.changeText = _problem.Id.ToString();
            SaveCaseHistoryEntry(cae);
        }

        public void CreateProblemHistoryEntryOnRelatedIncident(Problem _problem, Case _case) {
            // The problem itself is passed as the case, so the entry lands in the problem's
            // history and points to the incident's Id.
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_problem);
            cae.field = "CaseHistory.RelatedIncident";
            cae.changeText = _case.Id.ToString();
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnRelatedProblemRemoved(Case _case, Problem _problem) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // Removal counterpart of the related-problem entry, with the same Id text.
            cae.field = "CaseHistory.RelatedProblem.Removed";
            cae.changeText = _problem.Id.ToString();
            SaveCaseHistoryEntry(cae);
        }

        public void CreateProblemHistoryEntryOnRelatedIncidentRemoved(Problem _problem, Case _case) {
            // Removal counterpart on the problem side, storing the incident's Id.
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_problem);
            cae.field = "CaseHistory.RelatedIncident.Removed";
            cae.changeText = _case.Id.ToString();
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseAndConfigurationItemRelationDeleted(Case _case, ConfigurationItem _configurationItem) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.ConfigurationItem.Deleted";
            cae.changeText = Convert.ToString(_configurationItem.Id);
            // Fallback combines the external item id and its name, e.g. "CI-100 (Server A)", while
            // changeText keeps the internal Id.
            cae.changeTextFallback = _configurationItem.boConfigurationItemId + " (" + _configurationItem.name + ")";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryOnCaseAndConfigurationItemRelationAdded(Case _case, ConfigurationItem _configurationItem) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.ConfigurationItem.Added";
            cae.changeText = Convert.ToString(_configurationItem.Id);
            // Same texts as the deletion entry, with the added key.
            cae.changeTextFallback = _configurationItem.boConfigurationItemId + " (" + _configurationItem.name + ")";
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnCaseOverdue(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // No texts are set, so the entry records only that the case became overdue.
            cae.field = "CaseHistory.CaseOverdue";
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnCaseEscalated(Case _case, Int32 _escalationLevel) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.CaseEscalated";
            // The escalation level is stored as plain digits, e.g. "2".
            cae.changeText = _escalationLevel.ToString();
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnCasePollSent(Case _case, string _reason) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.changeText = _reason;
            // The fallback is set to empty on purpose, so the save step fills it with the reason.
            // The entry reuses the response-to-customer key.
            cae.changeTextFallback = string.Empty;
            cae.field = "CaseHistory.ResponseToCustomer";
            SaveCaseHistoryEntry(cae);
        }
        public void CreateCaseHistoryEntryForSuccessfulTransactionQueueElement(TransactionQueueElement _element) {

            // The entry is built before the content type is checked, so the user context is read
            // even for types that end up not saved.
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_element.RemoteIncidentRelation.SupportCase);

            // Content types 1, 2 and 3 map to the note, attachment and solution transfer keys. Any
            // other value returns without saving anything.
            switch (_element.ContentType) {
                case 1:
                    cae.field = "CaseHistory.NoteTransferSuccessful";
                    break;
                case 2:
                    cae.field = "CaseHistory.AttachmentTransferSuccessful";
                    break;
                case 3:
                    cae.field = "CaseHistory.SolutionTransferSuccessful";
                    break;
                default: return;
            }

            // Credits the user who queued the element rather than whoever runs the queue,
            // replacing the user chosen by the builder.
            cae.user = _element.CreatedByUser;
            // Same "I: " id and display-name texts as the remote builder.
            cae.changeText = "I: " + _element.RemoteIncidentRelation.RemoteCaseBoId;
            cae.changeTextFallback = _element.RemoteIncidentRelation.RemoteSystemConnection.RemoteSystemDisplayName;


            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnEightDReportCreated(Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // Case-side record of an 8D report; the problem variant below uses its own key.
            cae.field = "CaseHistory.Case.EightDReport.Created";
            SaveCaseHistoryEntry(cae);
        }

        public void CreateProblemHistoryEntryOnEightDReportCreated(Problem _problem) {
            // The problem is passed as the case so the entry goes to the problem's history.
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_problem);
            cae.field = "CaseHistory.Problem.EightDReport.Created";
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnSapServiceNotificationCreated(SapServiceNotification _notification, Case _case) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            cae.field = "CaseHistory.Sap.ServiceNotification.Created";
            // The notification's external id is the only detail stored.
            cae.changeText = _notification.BoSapServiceNotificationId;
            SaveCaseHistoryEntry(cae);
        }

        public void CreateCaseHistoryEntryOnRemoteIncidentCreation(Case _case, User _user, String _remoteCaseBoId, String _remoteSystemDisplayName, Boolean _isSourceOfRelation) {
            CaseHistoryEntry cae = CreateCaseHistoryEntryFromCase(_case);
            // The caller decides who is credited, replacing the user-context choice.
            cae.user = _user;
            cae.changeText = "I: " + _remoteCaseBoId;
            cae.changeTextFallback = _remoteSystemDisplayName;
            // true means this case is the source of the relation, so the entry names the remote
            // incident as the target; false records it as the source.
            if (_isSourceOfRelation) {
                cae.field = "CaseHistory.RelatedTargetIncident";
            } else {
                cae.field = "CaseHistory.RelatedSourceIncident";
            }
            SaveCaseHistoryEntry(cae);
        }

        public void CreateHistoryEntryOnTimeTrackingAdded(TimeTracking _timeTracking) {
            // Added entries carry an empty changeText, while modified and deleted entries carry
            // the time tracking Id.
            CreateHistoryEntryOnTimeTrackingAction(_timeTracking, String.Empty, "CaseHistory.Case.TimeTracking.Added");
        }

        public void CreateHistoryEntryOnTimeTrackingModified(TimeTracking _timeTracking) {
            CreateHistoryEntryOnTimeTrackingAction(_timeTracking, _timeTracking.Id.ToString(), "CaseHistory.Case.TimeTracking.Modified");
        }

        public void CreateHistoryEntryOnTimeTrackingDeleted(TimeTracking _timeTracking) {
            CreateHistoryEntryOnTimeTrackingAction(_timeTracking, _timeTracking.Id.ToString(), "CaseHistory.Case.TimeTracking.Deleted");
        }

        private void CreateHistoryEntryOnTimeTrackingAction(TimeTracking _timeTracking, String _changeText, String _field) {
            CaseHistoryEntry caseHistoryEntry = CreateCaseHistoryEntryFromCase(_timeTracking.SupportCase);
            // Reads CurrentUser again outside any try block, so a UserNotFoundException here
            // reaches the caller. In the base builder the same exception is swallowed.
            caseHistoryEntry.user = userContextManager.CurrentUser;
            caseHistoryEntry.changeText = _changeText;
            caseHistoryEntry.field = _field;

            SaveCaseHistoryEntry(caseHistoryEntry);
        }

        public DataTable GetRawDataExport(SupportCategory _supportCategory, IList _currentAndSubCategoryList, Boolean _privateCases, DateTime _startDate, DateTime _endDate, String _sortColumn, String _sortOrder, Boolean _prepareForGUI, Mandator _mandator) {
            // Pure pass-through; filtering, sorting and the GUI preparation flag are applied by
            // the DAO.
            return caseHistoryEntryDAO.GetRawDataExport(_supportCategory, _currentAndSubCategoryList, _privateCases, _startDate, _endDate, _sortColumn, _sortOrder, _prepareForGUI, _mandator);
        }

        public DataTable GetRawDataExportDetail(SupportCategory _supportCategory, IList _currentAndSubCategoryList, Boolean _privateCases, DateTime _startDate, DateTime _endDate, String _sortColumn, String _sortOrder, Boolean _prepareForGUI, Mandator _mandator) {
            // Detail variant of the export with the same parameters, also handled entirely by the
            // DAO.
            return caseHistoryEntryDAO.GetRawDataExportDetail(_supportCategory, _currentAndSubCategoryList, _privateCases, _startDate, _endDate, _sortColumn, _sortOrder, _prepareForGUI, _mandator);
        }

        public void CreateCaseHistoryEntryOnTaskDateChanged(Task _task, Case _case) {
            CaseHistoryEntry caseHistoryEntry = CreateCaseHistoryEntryFromCase(_case);
            // Only the case and the key are recorded; nothing from the task is written into the
            // entry.
            caseHistoryEntry.field = "CaseHistory.Task.Date.Changed";
            SaveCaseHistoryEntry(caseHistoryEntry);
        }

        public void CreateCaseHistoryEntryOnTaskTechnicianChanged(Task _task, Case _case) {
            CaseHistoryEntry caseHistoryEntry = CreateCaseHistoryEntryFromCase(_case);
            // Records the technician change on the case using the task user-assigned key.
            caseHistoryEntry.field = "CaseHistory.Task.User.Assigned";
            SaveCaseHistoryEntry(caseHistoryEntry);
        }

        public void CreateCaseHistoryEntryOnTaskStatusChanged(Task _task, Case _case) {
            CaseHistoryEntry caseHistoryEntry = CreateCaseHistoryEntryFromCase(_case);
            // Records the task status change on the case with no change text.
            caseHistoryEntry.field = "CaseHistory.Task.Status.Changed";
            SaveCaseHistoryEntry(caseHistoryEntry);
        }
    }
}

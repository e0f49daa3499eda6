/*
 * Saves, loads and deletes case notes and carries out the side effects of adding one. SaveCaseNote
 * cleans the note text, fills in the ID, creation time and author of a new note, and stores it. It
 * then writes a case history entry, notifies support teams and, on request, the customer.
 * Notification failures are logged, and for incidents they are rethrown only after all other work
 * is done. A note saved on a case in Messaged status can set that case back to Open. Deletion,
 * lookups and the raw export pass straight through to the data access object.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;

using CalsaVel.Domain;
using CalsaVel.Data;
using CalsaVel.Support;

using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseNoteManager : ICaseNoteManager
    {
        /// <summary>
        /// Shared logger for the notification failures that SaveCaseNote catches and does not
        /// rethrow at once.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CaseNoteManager));

        /// <summary>
        /// Collaborators arrive through setter-only properties and are not null-checked, so each
        /// must be set before a method that uses it runs.
        /// </summary>
        private ICaseNoteDAO caseNoteDAO;
        public ICaseNoteDAO CaseNoteDAO
        {
            set { caseNoteDAO = value; }
        }

        private ICaseHistoryEntryManager caseHistoryEntryManager;
        public ICaseHistoryEntryManager CaseHistoryEntryManager { set { caseHistoryEntryManager = value; } }

        private ICommunicationManager communicationManager;
        public ICommunicationManager CommunicationManager { set { communicationManager = value; } }

        private ICaseWorkflowManager caseWorkflowManager;
        public ICaseWorkflowManager CaseWorkflowManager { set { caseWorkflowManager = value; } }

        /// <summary>
        /// Read only when a new note arrives without an author.
        /// </summary>
        public IUserContextManager UserContextManager { get; set; }

        public CaseNote GetCaseNoteById(long _id)
        {
            return caseNoteDAO.LoadById(_id);
        }

        /// <summary>
        /// The overloads chain down to the three-argument form, defaulting to no customer
        /// notification and no remote incident relation.
        /// </summary>
        public void SaveCaseNote(CaseNote _caseNote)
        {
            SaveCaseNote(_caseNote, false);
        }

        public void SaveCaseNote(CaseNote _caseNote, Boolean _sendNotificationToCustomer)
        {
            SaveCaseNote(_caseNote, _sendNotificationToCustomer, null);
        }

        public void SaveCaseNote(CaseNote _caseNote, Boolean _sendNotificationToCustomer, RemoteIncidentRelation _remoteIncidentRelation)
        {
            // Cleaned first, so the stored text and every notification built from the note use the
            // same cleaned text.
            _caseNote.noteText = HtmlParserUtils.StripIllegalXmlChars(_caseNote.noteText);

            // Captured once, before Save; both later branches rely on this value rather than
            // asking the note again.
            bool isNew = !_caseNote.isPersistent();

            if (isNew)
            {
                _caseNote.boCaseNoteId = UniqueIDGenerator.GetID();
                _caseNote.dateCreated = DateTime.UtcNow;

                if (_caseNote.user == null)
                {
                    // A new note without an author gets the current user from the context; an
                    // author set by the caller is kept.
                    _caseNote.user = this.UserContextManager.CurrentUser;
                }
            }

            caseNoteDAO.Save(_caseNote);

            // Set by either notification failure, so the note, history and status changes can all
            // finish before any exception leaves the method.
            bool exceptionOccured = false;

            if (isNew)
            {
                if (_remoteIncidentRelation == null)
                {
                    // Given a remote relation, the remote variant of the history entry is written,
                    // built from the relation instead of the note.
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseNoteAdded(_caseNote);
                }
                else
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnRemoteCaseNoteAdded(_remoteIncidentRelation);
                }

                try
                {
                    communicationManager.SendNotificationToSupportTeamsAboutAddedCaseNote(_caseNote);
                }
                catch (SendNotificationException ex)
                {
                    exceptionOccured = true;
                    log.Error("SendNotificationToSupportTeamsAboutAddedCaseNote failed during SaveCaseNote", ex);
                }

                if (_sendNotificationToCustomer)
                {
                    try
                    {
                        // A history entry for the automatic mail is written only when a container
                        // comes back with messageSent set; a null result writes nothing.
                        MessageContainer message = communicationManager.SendNotificationToCustomerAboutAddedCaseNote(_caseNote);
                        if (message != null && message.messageSent)
                        {
                            caseHistoryEntryManager.CreateCaseHistoryEntryOnAutomaticMailSentToCustomer(_caseNote.supportCase, message);
                        }
                    }
                    catch (SendNotificationException ex)
                    {
                        // On failure the note is marked as not sent to the customer and saved a
                        // second time, so the stored flag matches what happened.
                        _caseNote.sendToCustomer = false;
                        caseNoteDAO.Save(_caseNote);
                        exceptionOccured = true;
                        log.Error("SendNotificationToCustomerAboutAddedCaseNote failed during SaveCaseNote", ex);
                    }
                }
            }

            // Runs for new and existing notes, so editing a note on a messaged case can also
            // reopen it.
            if(_caseNote.supportCase.caseStatus == (int) CaseStatus.Messaged)

            {

                // If CaseNote is private only set to open if CaseNote is added from Remote Support Finalizer
                if((!_caseNote.isPrivate) || _remoteIncidentRelation != null) {

                    // Reached for public notes, and for any note when a remote relation is given;
                    // a private note added without a relation leaves a Messaged case untouched.
                    _caseNote.supportCase.caseStatus = (int) CaseStatus.Open;

                    caseWorkflowManager.SaveCase(_caseNote.supportCase);

                    // Remove user from case
                    if(_remoteIncidentRelation != null) {
                        // With a remote relation the case is also unassigned, so such a note leads
                        // to two SaveCase calls in a row.
                        _caseNote.supportCase.user = null;
                        caseWorkflowManager.SaveCase(_caseNote.supportCase);
                    }
                }
            }

            // Failures on non-incident cases are only logged; for incidents the caller gets a
            // SendNotificationException after the note has already been saved.
            if (exceptionOccured && _caseNote.supportCase.discriminator == Case.DISCRIMINATOR_INCIDENT)
                throw new SendNotificationException();
        }

        public void DeleteCaseNote(CaseNote _caseNote)
        {
            // The history entry is created after the delete, from the same note object the caller
            // passed in.
            caseNoteDAO.Delete(_caseNote);

            caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseNoteDeleted(_caseNote);
        }

        public IList GetCaseNotesByCase(Case _case)
        {
            return caseNoteDAO.LoadCaseNotesByCase(_case);
        }

        /// <summary>
        /// Pure pass-through; filtering, sorting and preparation for display are left to the data
        /// access layer.
        /// </summary>
        public DataTable GetRawDataExport(SupportCategory _currentCategory, IList _currentAndSubCategoryList, bool _searchPrivateCases,
                                          bool _searchPrivateNotes, DateTime _startDate, DateTime _endDate,
                                          string _sortColumn, string _sortDirection, Hashtable _treeBranches, bool _prepareForGUI, Mandator _mandator)
        {
            return caseNoteDAO.LoadRawDataExport(_currentCategory, _currentAndSubCategoryList, _searchPrivateCases,
                                                 _searchPrivateNotes, _startDate, _endDate, _sortColumn,
                                                 _sortDirection, _treeBranches, _prepareForGUI, _mandator);
        }
    }
}

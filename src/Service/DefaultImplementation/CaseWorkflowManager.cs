/*
 * Saves support cases and works out who may open a case and which actions a user may take on it.
 * Every save goes through the three-argument SaveCase. It cleans the text, loads the stored copy
 * as a baseline (or uses an empty Case for a new one) and lets SaveImplBefore fill in derived
 * dates, escalation and poll fields. It then writes the case and compares the new state with the
 * baseline to write history entries, queue remote-system updates and send notifications.
 * Notification failures are collected and raised once, as SendNotificationException, after all
 * writes; the transaction attributes keep that exception from rolling the save back. The other
 * public methods set a few fields (status, user, level) and call SaveCase, while
 * CheckIfAccessAllowed and GetFollowUpActions only read roles from the current principal.
 */
using System;
using System.Collections;
using System.Data;
using System.Security.Principal;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.RemoteCaseWebservice;
using CalsaVel.Support;
using log4net;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseWorkflowManager : ICaseWorkflowManager
    {
		/// <summary>
		/// Shared by every instance; the debug lines in SaveImplAfter record which rule asked for a
		/// support-team mail.
		/// </summary>
		protected static ILog log = LogManager.GetLogger(typeof (CaseWorkflowManager));

        /// <summary>
        /// None of these collaborators is set in a constructor. Each is filled through its
        /// setter-only property below, so a method that uses one fails if the container did not
        /// inject it.
        /// </summary>
        protected ICaseDAO caseDAO;
		private ICaseEscalationManager caseEscalationManager;
		protected ICaseHistoryEntryManager caseHistoryEntryManager;
		protected ICaseManager caseManager;
		protected ICommunicationManager communicationManager;
		protected ICustomAttributeGroupManager customAttributeGroupManager;
		protected ICustomAttributeManager customAttributeManager;
		private ICustomAttributeHeaderDAO customAttributeHeaderDAO;
		private IGlobalSettings globalSettings;
		private IMessageManager messageManager;
		private IPollManager pollManager;
		private IRemoteIncidentRelationManager remoteIncidentRelationManager;
		private IRemoteCaseWebserviceManager remoteCaseWebserviceManager;
	    private ISupportLevelDAO supportLevelDAO;
		protected ISupportLevelManager supportLevelManager;
		protected IUserContextManager userContextManager;
		private IWorkingHourManager workingHourManager;
		private ISupportCategoryManager supportCategoryManager;
		private ISupportTeamManager supportTeamManager;
		private ITransactionQueueManager transactionQueueManager;
		private IEightDReportManager eightDReportManager;
        private IServiceCallManager serviceCallManager;
        private IProblemManager problemManager;

        /// <summary>
        /// The getter is private, so only GetFollowUpActions reads it, to count the available
        /// document templates.
        /// </summary>
        public IWordTemplateManager WordTemplateManager { private get; set; }

        public IEightDReportManager EightDReportManager
        {
            set { eightDReportManager = value; }
        }

        public ICaseDAO CaseDAO
		{
			set { caseDAO = value; }
		}

		public ICaseEscalationManager CaseEscalationManager
		{
			set { caseEscalationManager = value; }
		}

		public ICaseHistoryEntryManager CaseHistoryEntryManager
		{
			set { caseHistoryEntryManager = value; }
		}

		public ICaseManager CaseManager
		{
			set { caseManager = value; }
		}

		public ICommunicationManager CommunicationManager
		{
			set { communicationManager = value; }
		}

		public ICustomAttributeGroupManager CustomAttributeGroupManager
		{
			set { customAttributeGroupManager = value; }
		}

		public ICustomAttributeManager CustomAttributeManager
		{
			set { customAttributeManager = value; }
		}

		public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
		{
			set { customAttributeHeaderDAO = value; }
		}

		public IGlobalSettings GlobalSettings
		{
			set { globalSettings = value; }
		}

		public IMessageManager MessageManager
		{
			set { messageManager = value; }
		}

		public IPollManager PollManager
		{
			set { pollManager = value; }
		}

		public IRemoteIncidentRelationManager RemoteIncidentRelationManager
		{
			set { remoteIncidentRelationManager = value; }
		}

		public IRemoteCaseWebserviceManager RemoteCaseWebserviceManager
		{
			set { remoteCaseWebserviceManager = value; }
		}

		public ISupportLevelDAO SupportLevelDAO
		{
			set { supportLevelDAO = value; }
		}

		public ISupportLevelManager SupportLevelManager
		{
			set { supportLevelManager = value; }
		}

		public IUserContextManager UserContextManager
		{
			set { userContextManager = value; }
		}

		public IWorkingHourManager WorkingHourManager
		{
			set { workingHourManager = value; }
		}

		public ISupportCategoryManager SupportCategoryManager
		{
			set { supportCategoryManager = value; }
		}

		public ISupportTeamManager SupportTeamManager
		{
			set { supportTeamManager = value; }
		}

		public ITransactionQueueManager TransactionQueueManager
		{
			set { transactionQueueManager = value; }
		}

        public IServiceCallManager ServiceCallManager
	    {
	        set { serviceCallManager = value; }
	    }

	    public IProblemManager ProblemManager
	    {
	        set { problemManager = value; }
	    }

		/// <summary>
		/// The Spring attribute lists SendNotificationException as NoRollbackFor, so a failed mail
		/// still leaves the saved case committed.
		/// </summary>
		[Spring.Transaction.Interceptor.Transaction(NoRollbackFor = new Type[] {typeof (SendNotificationException)})]
		public virtual void SaveCase(Case _case)
		{
			// Passes null custom attributes, so SaveImplBefore skips all custom attribute
			// handling.
			SaveCase(_case, null);
		}

		[Spring.Transaction.Interceptor.Transaction(NoRollbackFor = new Type[] {typeof (SendNotificationException)})]
		public virtual void SaveCase(Case _case, IList _customAttributes)
		{
			// A null message means no Message is linked or saved after the case.
			SaveCase(_case, _customAttributes, null);
		}

		[Spring.Transaction.Interceptor.Transaction(NoRollbackFor = new Type[] { typeof(SendNotificationException) })]
		public virtual void SaveCase(Case _case, IList _customAttributes, RemoteIncidentRelation _remoteIncidentRelation, long _remoteUserId)
		{
			// Must be read before the save below, because saving makes the case persistent and the
			// remote relation would then never be created.
			var new_case = !_case.isPersistent();

			// Every case saved through this remote overload gets entrance 5 before the shared save
			// path runs.
			_case.entrance = 5;

			// Calls the Message overload with a null message, so all cleaning, history and
			// notification logic runs first; the remote relation is only built for a case that has
			// been stored and has an Id and boSupportCaseId.
			SaveCase(_case, _customAttributes, null);

			if (new_case)
			{
				// The relation argument must not be null for a new case, since its connection is
				// read here.
				var rs = _remoteIncidentRelation.RemoteSystemConnection;

				//create RemoteInicdentRelation in 1stAnswer
				_remoteIncidentRelation.SupportCase = _case;
				// The local relation is recorded under the logged-in user, not under the remote
				// user id passed in.
				_remoteIncidentRelation.User = userContextManager.CurrentUser;

				// The trailing false is passed through unchanged to the relation manager.
				remoteIncidentRelationManager.CreateOrUpdateRemoteIncidentRelation(_case, _remoteIncidentRelation.User, _remoteIncidentRelation.RemoteSystemConnection,
				                                                                   _remoteIncidentRelation.RemoteCaseBoId, _remoteIncidentRelation.RemoteCaseSecretKey,
				                                                                   _remoteIncidentRelation.RemoteCaseStatus, _remoteIncidentRelation.RemoteCaseTitle, false);


				//create DestinationRemoteInicdentRelation in destinationRemoteSystem
				RemoteCaseService remoteCaseService = remoteCaseWebserviceManager.GetRemoteCaseService(rs);

				// Sends the new case's generated boSupportCaseId, secret key, status and title to
				// the remote system, so the remote side can store a matching relation that points
				// back at this case.
				remoteCaseService.UpdateCreateRemoteIncidentRelation(_remoteIncidentRelation.RemoteCaseBoId, _remoteIncidentRelation.SupportCase.boSupportCaseId,
				                                                     _remoteIncidentRelation.SupportCase.secretKey, _remoteIncidentRelation.SupportCase.caseStatus,
				                                                     _remoteIncidentRelation.SupportCase.problemTitle, _remoteUserId,
				                                                     rs.RemoteSystemConnectionName, rs.ConnectionAccessKey, remoteCaseWebserviceManager.GetVersion());
			}
		}

		[Spring.Transaction.Interceptor.Transaction(NoRollbackFor = new Type[] {typeof (SendNotificationException)})]
		public virtual void SaveCase(Case _case, IList _customAttributes, Message _message)
		{
		    // Illegal XML characters are removed before anything else reads the text, so both the
		    // stored case and the remote updates carry the cleaned strings.
		    _case.problemTitle = HtmlParserUtils.StripIllegalXmlChars(_case.problemTitle);
		    _case.problemDescription = HtmlParserUtils.StripIllegalXmlChars(_case.problemDescription);

			// A null or empty list skips the check. Otherwise every attribute's template must
			// belong to "SupportCase", and the first one that does not aborts the save before
			// anything is written.
			if (_customAttributes != null && _customAttributes.Count > 0)
			{
				foreach (CustomAttribute customAttribute in _customAttributes)
				{
					if (!customAttribute.CustomAttributeTemplate.ownerClass.Equals("SupportCase"))
					{
						throw new UnknownCustomAttributeException();
					}
				}
			}

			// Saved before the write so SaveImplAfter and SendCaseNotifications can tell creation
			// from update.
			var _caseWasNew = !_case.isPersistent();

			// For a new case this empty Case acts as the baseline, so comparisons in the helper
			// methods see its default values as the old state.
			var oldCase = new Case();

			if (_case.isPersistent())
			{
				// The stored copy is loaded before SaveImplBefore changes anything, so every later
				// comparison is made against what was in the database.
				oldCase = caseManager.GetCaseById(_case.Id);
			}

			// Must run before the write: it sets dateLastChanged, creation fields, escalation
			// dates and custom attributes, which all have to be saved with the case.
			SaveImplBefore(_case, oldCase, _customAttributes);

			caseDAO.Save(_case); // Saving  the case in database

			// The Id exists only after the first save, so a new case is saved twice. Example:
			// prefix "INC" and Id 42 give boSupportCaseId "INC42"; an empty prefix gives "42".
			if (_caseWasNew) // After Saving the Case the BOSupportCaseId is Generated / based on the Case ID
			{
			    if (!string.IsNullOrEmpty(_case.supportCategory.mandator.IncidentPrefix))
			    {
			        _case.boSupportCaseId = _case.supportCategory.mandator.IncidentPrefix + _case.Id;
			    }
			    else
			    {
			        _case.boSupportCaseId = _case.Id.ToString();
			    }
			    
			    caseDAO.Save(_case); // Saving the case again with boSupportCaseId updated based on the prefix and ID
			}

			// Placed after the save and before history; it queues updates only for cases that
			// already existed, because a new case has no remote relations yet.
			SendUpdateForRemoteIncidentRelations(_case, oldCase);

			// Writes the history entries and returns whether support teams must get the
			// important-update mail; that flag is used by SendCaseNotifications.
			var caseWasNew = SaveImplAfter(_case, oldCase, _caseWasNew);

            // The message is linked after the case has been saved, so it points at a stored case
            // with an Id.
            if (_message != null) 
            {
                _message.SupportCase = _case;
				messageManager.Save(_message);
            }

			// Runs last, so a SendNotificationException thrown here comes only after all database
			// writes have been made.
			SendCaseNotifications(_case, oldCase, _caseWasNew, caseWasNew);
		}

		/// <summary>
		/// Fills the fields that derive from the difference between the edited case and its stored
		/// baseline, just before the case is written.
		/// </summary>
		protected void SaveImplBefore(Case _case, Case _oldCase, IList _customAttributes)
		{
			//retain old hidden fields
			_case.problemsRelatedCount = _oldCase.problemsRelatedCount;

			// lastUser follows user only while a user is assigned; unassigning keeps the previous
			// lastUser.
			if (_case.user != null)
			{
				_case.lastUser = _case.user;
			}

			var caseStatusChanged = !(_case.caseStatus == _oldCase.caseStatus);
			// For a working-hour group change, the baseline must have a support category; a new
			// case is still handled through its own check in PrepareAutoCalculateCaseFields.
			var workingHourGroupChanged = _oldCase.supportCategory != null && !Persistent.AreEqual(_oldCase.supportCategory.workingHourGroup, _case.supportCategory.workingHourGroup);
			// Only a stored case can have a priority change; a new case always starts escalation
			// through its own check.
			var priorityChanged = _oldCase.isPersistent() && !Persistent.AreEqual(_oldCase.priority, _case.priority);

			PrepareAutoCalculateCaseFields(_case, caseStatusChanged, workingHourGroupChanged, priorityChanged);

			_case.dateLastChanged = DateTime.UtcNow;

			// SendPollMail 0 turns the poll off. -1 follows the customer's pollEmails preference.
			// 1 forces it. A case without a customer gets no poll setup at all.
			int cPollMailFlag = _case.SendPollMail;
			if (!cPollMailFlag.Equals(0) && _case.customer != null) //Independent if a PollMail was sent or not  
			{
				int sendPollMail = _case.SendPollMail;
				if ((sendPollMail.Equals(-1) && _case.customer.pollEmails) || (_case.SendPollMail.Equals(1))) //If yes if Customer is ok with receiving Mails or Force flag is set
				{
					// Poll setup also needs the status to change to 3 on this save and an active
					// poll for the case's locale; saving an already closed case again does not
					// issue a new identifier.
					if (caseStatusChanged && _case.caseStatus == 3 && pollManager.GetCurrentActivePollByLocale(_case.supportLocale).isPersistent()) //If Case is closing and a a current Active PollDesign is available for current language and random number rule..
					{
						// A fresh identifier is issued and pollMailSent is reset, so each
						// qualifying close starts a new, unsent poll.
						_case.pollIdentificationParameter = Guid.NewGuid().ToString();
						_case.pollMailSent = false;
						//Later in SendNotificationToCustomerAboutCreatedCase the rest of the PollFlags are set (dateSent and dateAnswered). 
					}
				}
			}

			// Uses the status-change flag computed above from the baseline, so these date changes
			// happen only on the save where the status actually changes.
			HandleCaseStatusChanges(_case, _oldCase, caseStatusChanged);
			HandleTextFields(_case);

			// A null list leaves the case's custom attributes untouched. An empty list still
			// ensures a header and passes through to SetCustomAttributes.
			if (_customAttributes != null)
			{
				EnsureIncidentAttributeHeader(_case);
				customAttributeManager.SetCustomAttributes(_case.customAttributeHeader, _customAttributes, _case.Id, "SupportCase");
			}
		}

		/// <summary>
		/// Virtual so a subclass can change how the dates, times and escalation fields are derived.
		/// The caller computes the three flags against the stored baseline.
		/// </summary>
		protected virtual void PrepareAutoCalculateCaseFields(Case _case, bool _caseStatusChanged, bool _workingHourGroupChanged, bool _priorityChanged)
		{
			//set creation specific fields
			if (!_case.isPersistent())
			{
				_case.dateCreated = DateTime.UtcNow;
				// Each new case gets a random GUID string as secretKey; OpenBySecretKey later
				// grants access to anyone who supplies it.
				_case.secretKey = Guid.NewGuid().ToString(); // Should be all similiar to calling 	service.AssignCustomerPassword	
			}

			// Reaction and solution times are recalculated only on the save where the status
			// switches to 2, so later saves in status 2 keep the recorded values.
			if (_caseStatusChanged && _case.caseStatus == 2) // After Changing the Status to Messaged
			{
				_case.dateMessaged = DateTime.UtcNow;
				_case.reactionTime = caseManager.CalculateReactionTime(_case);
				_case.solutionTime = caseManager.CalculateSolutionTime(_case);
			}

			//set dateEscalationStart if:
			//-isNew
			//-priority changes (and restart on changes is activated)
			//-workingHourGroup changes
			if (!_case.isPersistent() || _priorityChanged || _workingHourGroupChanged)
			{
				// Escalation normally counts from creation. A priority change moves the start to
				// now only when restartEscalationOnPriorityChange is set.
				_case.dateEscalationStart = _case.dateCreated;

				if (_priorityChanged && globalSettings.restartEscalationOnPriorityChange)
				{
					_case.dateEscalationStart = DateTime.UtcNow;
				}

				// Resetting level and overdue state before UpdateCaseEscalationDates lets the
				// escalation dates be rebuilt from the new start.
				_case.escalationLevel = 0;
				_case.isOverdue = false;

				caseEscalationManager.UpdateCaseEscalationDates(_case, globalSettings.enableWorkingTimes);
			}
		}

		/// <summary>
		/// Only acts when the status changed on this save; the new status picks the date to set or
		/// clear.
		/// </summary>
		private void HandleCaseStatusChanges(Case _case, Case _oldCase, bool _caseStatusChanged)
		{
			// Status 0 coming from 5 (paused) continues the existing escalation. From any other
			// status the close date is cleared and escalation starts over.
			if (_caseStatusChanged && _case.caseStatus == 0)
			{
				if (_oldCase.caseStatus == 5)
				{
					caseEscalationManager.UpdateCaseEscalationDatesOnResume(_case, globalSettings.enableWorkingTimes);
				}
				else
				{
					// DateTime.MinValue is used as the "not set" value for dates throughout this
					// class.
					_case.dateClosed = DateTime.MinValue;
					caseEscalationManager.RestartEscalation(_case, globalSettings.enableWorkingTimes);
				}
			}

			if (_caseStatusChanged && _case.caseStatus == 1)
			{
				// Clearing dateConsideredFinished on entering status 1 also triggers the
				// date-changed history entry in SaveImplAfter.
				_case.dateConsideredFinished = DateTime.MinValue;
			}

			if (_caseStatusChanged && _case.caseStatus == 3)
			{
				_case.dateClosed = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Runs after the poll logic and before custom attributes; it changes only the text fields.
		/// </summary>
		private void HandleTextFields(Case _case)
		{
			if (!String.IsNullOrEmpty(_case.problemTitle))
			{
				_case.problemTitle = _case.problemTitle.Trim();
			}

			if (!String.IsNullOrEmpty(_case.problemDescription))
			{
				// Line feeds become HTML breaks and carriage returns are dropped. Example:
				// "a\r\nb" becomes "a\r<br>b" after the first replace and "a<br>b" after the
				// second.
				_case.problemDescription = _case.problemDescription.Replace("\n", "<br>").Replace("\r", string.Empty);
			}
		}

		/// <summary>
		/// Makes sure the case has a saved custom attribute header before SetCustomAttributes
		/// receives it.
		/// </summary>
		private void EnsureIncidentAttributeHeader(Case _case)
		{
			if (_case.customAttributeHeader == null)
			{
				_case.customAttributeHeader = new CustomAttributeHeader();

				try
				{
					// Prefers the default group for "SupportCase" or the case's category. If none
					// exists the header stays without a group.
					_case.customAttributeHeader.CustomAttributeGroup = customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClassOrCategory("SupportCase", _case.supportCategory);
				}
				catch (EmptyResultDataAccessException)
				{
					// we expect this exception being thrown if no attribute group is found by owner class
				}
			}

			// Saved on every call, whether the header is new or already existed.
			customAttributeHeaderDAO.SaveCustomAttributeHeader(_case.customAttributeHeader);
		}

		/// <summary>
		/// Virtual. It runs after the case has been written and compares each field with the
		/// baseline to write history entries. It returns true when support teams need the
		/// important-update mail: for a new case, a reopen to status 0, or a category or level
		/// change on an existing case.
		/// </summary>
		protected virtual bool SaveImplAfter(Case _case, Case _oldCase, bool _caseWasNew)
		{
			var shouldSendEmailToSupportTeams = false;

			if (_caseWasNew)
			{
				caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseCreated(_case);
				shouldSendEmailToSupportTeams = true;
				log.Debug("Sending 'ImportantCaseUpdate'-Mail, because the case was new.");
			}
			else
			{
			    // Changes of customer and user are recorded only when the new value is non-null;
			    // clearing the user is handled further down.
			    if (_case.customer != null && !_case.customer.Equals(_oldCase.customer))
			    {
			        // This entry receives the old case, unlike the others, which receive the
			        // updated case.
			        caseHistoryEntryManager.CreateCaseHistoryEntryOnCustomerChanged(_oldCase);
			    }

			    // Owner changes are recorded in both directions: a new or different owner, or an
			    // owner that was removed.
			    if ((_case.ownerUser != null && !_case.ownerUser.Equals(_oldCase.ownerUser)) || (_case.ownerUser == null && _oldCase.ownerUser != null))
				{
				    caseHistoryEntryManager.CreateCaseHistoryEntryOnOwnerChanged(_case);
                }

			    if (_case.user != null && !_case.user.Equals(_oldCase.user))
			    {
			        caseHistoryEntryManager.CreateCaseHistoryEntryOnUserAssigned(_case);
			    }

			    // Any of privacy, trimmed title, trimmed description, entrance, reply type or a
			    // new non-null locale produces one combined data-changed entry.
			    if (_case.isPrivate != _oldCase.isPrivate || !_case.problemTitle.Trim().Equals(_oldCase.problemTitle.Trim()) || !_case.problemDescription.Trim().Equals(_oldCase.problemDescription.Trim())
			        || _case.entrance != _oldCase.entrance
			        || _case.replyType != _oldCase.replyType
			        || (_case.supportLocale != null && !_case.supportLocale.Equals(_oldCase.supportLocale)))
			    {
			        caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseDataChanged(_case);
			    }

			    // The DateTime values are compared directly, so a move to or from MinValue counts
			    // as a change.
			    if (_case.dateConsideredFinished.CompareTo(_oldCase.dateConsideredFinished) != 0)
			    {
			        caseHistoryEntryManager.CreateCaseHistoryEntryOnDateConsideredFinishedChanged(_case);
			    }

			    if (_case.caseStatus != _oldCase.caseStatus)
				{
				    caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseStatusChanged(_case);

					// Only a move into status 0 asks for the support-team mail; other status
					// changes only add a history entry.
					if (_case.caseStatus == 0)
					{
						log.Debug("Sending 'ImportantCaseUpdate'-Mail, because the case was reopened.");
						shouldSendEmailToSupportTeams = true;
					}
				}
			}

			// Every new case with a category gets a category entry. Only existing cases also
			// trigger the support-team mail on a category change.
			if (_case.supportCategory != null)
			{
				if (_oldCase.supportCategory == null || !_case.supportCategory.Equals(_oldCase.supportCategory))
				{
				    caseHistoryEntryManager.CreateCaseHistoryEntryOnSupportCategoryChanged(_case);

					if (!_caseWasNew)
					{
						log.Debug("Sending 'ImportantCaseUpdate'-Mail, because the SupportCategory was changed.");
						shouldSendEmailToSupportTeams = true;
					}
				}
			}

			if (_caseWasNew)
			{
				// A new case gets a level entry only when it starts above its category's minimum
				// level. Example: minimum 1 and a starting level of 2 writes the entry; a starting
				// level of 1 does not.
				if (_case.supportCategory != null && _case.supportLevel != null)
				{
					SupportLevelRange supportLevelRange = supportLevelManager.GetSupportLevelRangeBySupportCategory(_case.supportCategory);

					if (_case.supportLevel.level != supportLevelRange.MinimumLevel)
					{
						caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseLevelChanged(_case);
					}
				}
			}
			else if (_case.supportLevel != null && (_oldCase.supportLevel == null || !_case.supportLevel.Equals(_oldCase.supportLevel)))
			{
				caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseLevelChanged(_case);
				shouldSendEmailToSupportTeams = true;
				log.Debug("Sending 'ImportantCaseUpdate'-Mail, because the SupportLevel was changed.");
			}

			// Team assignment, change and removal each have their own entry type.
			if (_case.supportTeam != null)
			{
				if (_oldCase.supportTeam == null || !_case.supportTeam.Equals(_oldCase.supportTeam))
				{
					caseHistoryEntryManager.CreateCaseHistoryEntryOnSupportTeamAssigned(_case);
				}
			}
			else if (_oldCase.supportTeam != null)
			{
				caseHistoryEntryManager.CreateCaseHistoryEntryOnSupportTeamUnAssigned(_case);
			}

			if (_case.priority != null)
			{
				// A new case with a priority always gets a priority entry.
				if (_caseWasNew || !_case.priority.Equals(_oldCase.priority))
				{
				    caseHistoryEntryManager.CreateCaseHistoryEntryOnPriorityChanged(_case);
				}
			}

			if (_case.user == null)
			{
				// A new case without a user gets an unassigned entry; an existing case gets one
				// only when a user was removed on this save.
				if (_caseWasNew || _oldCase.user != null)
				{
				    caseHistoryEntryManager.CreateCaseHistoryEntryOnUserUnAssigned(_case);
				}
			}

			return shouldSendEmailToSupportTeams;
		}

		/// <summary>
		/// Access is granted if any of six rules matches, checked in order with short-circuit, so
		/// later rules are not evaluated once one passes.
		/// </summary>
		public virtual bool CheckIfAccessAllowed(Case _case, string _secretKey)
		{
			IPrincipal principal = userContextManager.CurrentPrincipal;

		    bool ifAccessAllowed = UserIsInAdminMode(_case) || UserIsAtSupportTeam(_case) || UserIsCustomerOfCase(_case) || UserAccessByMy1StAnswerRules(_case) || UserIsIncidentOwner(_case) || OpenBySecretKey(_case, _secretKey);

		    // A private case also requires the "Case.Display.Private" role, whichever rule granted
		    // access; a public case needs only one matching rule.
		    return ifAccessAllowed && (!_case.isPrivate || _case.isPrivate && principal.IsInRole("Case.Display.Private"));
		}

	    private bool UserIsInAdminMode(Case _case)
	    {
	        var principal = userContextManager.CurrentPrincipal;
	        var user = userContextManager.CurrentUser;

	        // Admin mode is limited to cases whose category belongs to the same mandator as the
	        // user's current role.
	        return principal.IsInRole("Case.AdminMode") && _case.supportCategory.mandator.Id == user.currentRole.mandator.Id;
	    }

	    private bool UserIsAtSupportTeam(Case _case)
	    {
	        var principal = userContextManager.CurrentPrincipal;
	        var user = userContextManager.CurrentUser;

	        // The user needs the category role and access to the case's category. A case without a
	        // team is then open to them; a case with a team also needs either the all-levels
	        // search role or membership in that team.
	        return principal.IsInRole("Case.Open.AllInMyCategories")
	               && supportCategoryManager.IsUserAllowedToAccessSupportCategory(_case.supportCategory, user)
	               && (_case.supportTeam == null || principal.IsInRole("Case.Search.AllSupportLevels") || supportTeamManager.IsUserAssignedToSupportTeam(user, _case.supportTeam));
	    }

	    private bool UserIsCustomerOfCase(Case _case)
	    {
	        var user = userContextManager.CurrentUser;
	        // Compares the case's customer Id with the current user's Id.
	        return _case.customer != null && _case.customer.Id == user.Id;
	    }

	    private bool UserAccessByMy1StAnswerRules(Case _case)
	    {
	        return caseManager.CheckIfCurrentUserCanAccessCaseCauseOfMyIncidentRules(_case);
	    }

	    private bool UserIsIncidentOwner(Case _case)
	    {
	        var principal = userContextManager.CurrentPrincipal;
	        var user = userContextManager.CurrentUser;
	        // The user must be the case owner and must also hold the "Case.Owner" role.
	        return user.Equals(_case.ownerUser) && principal.IsInRole("Case.Owner");
	    }

	    private bool OpenBySecretKey(Case _case, string _secretKey)
	    {
	        // A case with an empty secret key never matches, even when an empty key is supplied.
	        return !String.IsNullOrEmpty(_case.secretKey) && _case.secretKey == _secretKey;
	    }

	    /// <summary>
	    /// Returns action names for the UI. "CancelAction" is always first, a null case gets only
	    /// that, and the rest depend on the status, the principal's roles and the case's level
	    /// within its category.
	    /// </summary>
	    public virtual IList GetFollowUpActions(Case _case)
		{
			IList followUpActions = new ArrayList();

			//determine if it is the lowest or highest level
			bool isLowestLevel = true;
			// Both flags start true, so a case without category or level is treated as both lowest
			// and highest. That hides the next-level, reject and (in status 1) close actions.
			bool isHighestLevel = true;

			IPrincipal principal = userContextManager.CurrentPrincipal;

			followUpActions.Add("CancelAction");

			if (_case != null)
			{
				if (_case.supportCategory != null && _case.supportLevel != null)
				{
					SupportLevelRange supportLevelRange = supportLevelManager.GetSupportLevelRangeBySupportCategory(_case.supportCategory);
					// A range limit of 0 makes that end count as reached. Example: min 1, max 3,
					// level 2 gives neither lowest nor highest; min 0 makes every level lowest.
					isLowestLevel = (_case.supportLevel.level <= supportLevelRange.MinimumLevel || supportLevelRange.MinimumLevel == 0);
					isHighestLevel = (_case.supportLevel.level >= supportLevelRange.MaximumLevel || supportLevelRange.MaximumLevel == 0);
				}

				// PushToPoolAction is offered only to the user the case is currently assigned to.
				if (_case.user != null && _case.user.Id == userContextManager.CurrentUser.Id)
				{
					followUpActions.Add("PushToPoolAction");
				}

				// Templates are counted only when the template path exists, so
				// CreateDocumentAction needs both the role and at least one "SupportCase"
				// template.
				int templates = 0;
				if (this.WordTemplateManager.CheckTemplatePathExists())
				{
					templates = this.WordTemplateManager.GetAllTemplatesByOwnerClass("SupportCase").Count;
				}

				switch (_case.caseStatus)
				{
					// Status -1 offers only assignment, next-level and team actions.
					case -1:
						if (principal.IsInRole("Case.Edit"))
						{
							followUpActions.Add("AssignToMeAction");
						}

						if (principal.IsInRole("Case.SendToNextLevel") && !isHighestLevel)
						{
							followUpActions.Add("SendToNextLevelAction");
						}

						if (principal.IsInRole("Case.AssignSupportTeam"))
						{
							followUpActions.Add("AssignSupportTeamAction");
						}

						break;

					case 0:
						if (principal.IsInRole("Case.SendToNextLevel") && !isHighestLevel)
						{
							followUpActions.Add("SendToNextLevelAction");
						}

						if (principal.IsInRole("Case.Edit"))
						{
							followUpActions.Add("AssignToMeAction");
						}

						if (principal.IsInRole("Case.AssignSupportTeam"))
						{
							followUpActions.Add("AssignSupportTeamAction");
						}

						// In status 0 most actions need a stored case, since they work with the
						// case Id (for example the 8D report check); a new case only gets the
						// assignment-type actions above.
						if (_case.isPersistent())
						{
							if (principal.IsInRole("Case.SendEmail"))
							{
								followUpActions.Add("SendEmailAction");
							}

							if (principal.IsInRole("Case.Create"))
							{
								followUpActions.Add("CreateCaseAction");
							}

							if (principal.IsInRole("Case.Remote.Create"))
							{
								followUpActions.Add("CreateRemoteCaseAction");
							}

						    // Offered only while no 8D report exists for the case yet; the same
						    // check is used in every status that offers this action.
						    if (principal.IsInRole("8DReport.Case.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_case.Id))
						    {
						        followUpActions.Add("CreateEightDReportAction");
						    }

							if (principal.IsInRole("Case.Solve"))
							{
								followUpActions.Add("SolveCaseAction");
							}

							if (principal.IsInRole("Case.Reject") && !isLowestLevel)
							{
								followUpActions.Add("RejectCaseAction");
							}

							if (IsFirstResponseActionAvailableIgnoreStatus(_case, principal))
							{
								followUpActions.Add("SetFirstQualifiedResponseAction");
							}

							if (principal.IsInRole("Case.DebitCard") && principal.IsInRole("Case.Invoice"))
							{
								followUpActions.Add("CaseDebitManagementAction");
							}

							if (principal.IsInRole("Problem.Create"))
							{
								followUpActions.Add("CreateProblemFromCaseAction");
							}

							if (_case.messageCustomer)
							{
								followUpActions.Add("ResetMessageCustomerAction");
							}

							if (principal.IsInRole("Case.Quote.Create"))
							{
								followUpActions.Add("CreateQuotationAction");
							}

							// Status 0 offers suspending escalation; status 5 offers resuming it
							// instead.
							if (principal.IsInRole("Case.Escalation.Toggle"))
							{
								followUpActions.Add("SuspendEscalationAction");
							}

							if (principal.IsInRole("KBA.Create"))
							{
								followUpActions.Add("CreateKBAFromCaseAction");
							}

						    if (principal.IsInRole("Case.FinishDate.Set"))
						    {
						        followUpActions.Add("SetDateConsideredFinished");
						    }

						    if (principal.IsInRole("Case.SapServiceNotification.Create"))
						    {
                                followUpActions.Add("CreateSapServiceNotificationAction");
						    }

						    if (principal.IsInRole("Case.WordTemplate.Display") && templates > 0)
						    {
						        followUpActions.Add("CreateDocumentAction");
						    }
						}

						break;

					//paused
					case 5:
						if (principal.IsInRole("Case.SendToNextLevel") && !isHighestLevel)
						{
							followUpActions.Add("SendToNextLevelAction");
						}

						if (principal.IsInRole("Case.Edit"))
						{
							followUpActions.Add("AssignToMeAction");
						}

						if (principal.IsInRole("Case.AssignSupportTeam"))
						{
							followUpActions.Add("AssignSupportTeamAction");
						}

						if (principal.IsInRole("Case.SendEmail"))
						{
							followUpActions.Add("SendEmailAction");
						}

						if (principal.IsInRole("Case.Create"))
						{
							followUpActions.Add("CreateCaseAction");
						}

						if (principal.IsInRole("Case.Remote.Create"))
						{
							followUpActions.Add("CreateRemoteCaseAction");
						}

						if (principal.IsInRole("8DReport.Case.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_case.Id))
						{
							followUpActions.Add("CreateEightDReportAction");
						}

						if (principal.IsInRole("Case.Solve"))
						{
							followUpActions.Add("SolveCaseAction");
						}

						if (principal.IsInRole("Case.Reject") && !isLowestLevel)
						{
							followUpActions.Add("RejectCaseAction");
						}

						if (IsFirstResponseActionAvailableIgnoreStatus(_case, principal))
						{
							followUpActions.Add("SetFirstQualifiedResponseAction");
						}

						if (principal.IsInRole("Case.DebitCard") && principal.IsInRole("Case.Invoice"))
						{
							followUpActions.Add("CaseDebitManagementAction");
						}

						if (principal.IsInRole("Problem.Create"))
						{
							followUpActions.Add("CreateProblemFromCaseAction");
						}

						if (_case.messageCustomer)
						{
							followUpActions.Add("ResetMessageCustomerAction");
						}

						if (principal.IsInRole("Case.Quote.Create"))
						{
							followUpActions.Add("CreateQuotationAction");
						}

						if (principal.IsInRole("Case.Escalation.Toggle"))
						{
							followUpActions.Add("ResumeEscalationAction");
						}

						if (principal.IsInRole("KBA.Create"))
						{
							followUpActions.Add("CreateKBAFromCaseAction");
						}

					    if (principal.IsInRole("Case.FinishDate.Set"))
					    {
					        followUpActions.Add("SetDateConsideredFinished");
					    }

					    if (principal.IsInRole("Case.SapServiceNotification.Create"))
					    {
					        followUpActions.Add("CreateSapServiceNotificationAction");
					    }

                        if (principal.IsInRole("Case.WordTemplate.Display") && templates > 0)
                        {
                            followUpActions.Add("CreateDocumentAction");
                        }

						break;

					//solved
				    case 1:
						if (principal.IsInRole("Case.Edit"))
						{
							followUpActions.Add("AssignToMeAction");
						}

						if (principal.IsInRole("Case.SendToNextLevel") && !isHighestLevel)
						{
							followUpActions.Add("SendToNextLevelAction");
						}

						if (principal.IsInRole("Case.SendEmail"))
						{
							followUpActions.Add("SendEmailAction");
						}

						if (principal.IsInRole("Case.Create"))
						{
							followUpActions.Add("CreateCaseAction");
						}

						if (principal.IsInRole("Case.Remote.Create"))
						{
							followUpActions.Add("CreateRemoteCaseAction");
						}

						if (principal.IsInRole("8DReport.Case.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_case.Id))
						{
							followUpActions.Add("CreateEightDReportAction");
						}

						if (principal.IsInRole("Case.SetMessaged"))
						{
							followUpActions.Add("SetMessagedAction");
						}

						if (principal.IsInRole("Case.Reopen"))
						{
							followUpActions.Add("ReopenCaseAction");
						}

						if (principal.IsInRole("Case.Close") && !isLowestLevel)
						{
							followUpActions.Add("CloseCaseAction");
						}

						if (principal.IsInRole("Case.AssignSupportTeam"))
						{
							followUpActions.Add("AssignSupportTeamAction");
						}

						if (principal.IsInRole("Case.DebitCard") && principal.IsInRole("Case.Invoice"))
						{
							followUpActions.Add("CaseDebitManagementAction");
						}

						if (principal.IsInRole("Problem.Create"))
						{
							followUpActions.Add("CreateProblemFromCaseAction");
						}

						if (_case.messageCustomer)
						{
							followUpActions.Add("ResetMessageCustomerAction");
						}

						if (principal.IsInRole("Case.Quote.Create"))
						{
							followUpActions.Add("CreateQuotationAction");
						}

						if (principal.IsInRole("KBA.Create"))
						{
							followUpActions.Add("CreateKBAFromCaseAction");
						}

                        if (principal.IsInRole("Case.WordTemplate.Display") && templates > 0)
                        {
                            followUpActions.Add("CreateDocumentAction");
                        }

						break;

				    case 2:
						if (principal.IsInRole("Case.Edit"))
						{
							followUpActions.Add("AssignToMeAction");
						}

						if (principal.IsInRole("Case.SendToNextLevel") && !isHighestLevel)
						{
							followUpActions.Add("SendToNextLevelAction");
						}

						if (principal.IsInRole("Case.SendEmail"))
						{
							followUpActions.Add("SendEmailAction");
						}

						if (principal.IsInRole("Case.Create"))
						{
							followUpActions.Add("CreateCaseAction");
						}

						if (principal.IsInRole("Case.Remote.Create"))
						{
							followUpActions.Add("CreateRemoteCaseAction");
						}

						if (principal.IsInRole("8DReport.Case.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_case.Id))
						{
							followUpActions.Add("CreateEightDReportAction");
						}

						if (principal.IsInRole("Case.Reopen"))
						{
							followUpActions.Add("ReopenCaseAction");
						}

						if (principal.IsInRole("Case.Close"))
						{
							followUpActions.Add("CloseCaseAction");
						}

						if (principal.IsInRole("Case.AssignSupportTeam"))
						{
							followUpActions.Add("AssignSupportTeamAction");
						}

						if (principal.IsInRole("Case.DebitCard") && principal.IsInRole("Case.Invoice"))
						{
							followUpActions.Add("CaseDebitManagementAction");
						}

						if (principal.IsInRole("Problem.Create"))
						{
							followUpActions.Add("CreateProblemFromCaseAction");
						}

						if (_case.messageCustomer)
						{
							followUpActions.Add("ResetMessageCustomerAction");
						}

						if (principal.IsInRole("Case.Quote.Create"))
						{
							followUpActions.Add("CreateQuotationAction");
						}

						if (principal.IsInRole("KBA.Create"))
						{
							followUpActions.Add("CreateKBAFromCaseAction");
						}

					    if (principal.IsInRole("Case.FinishDate.Set"))
					    {
					        followUpActions.Add("SetDateConsideredFinished");
					    }

                        if (principal.IsInRole("Case.WordTemplate.Display") && templates > 0)
                        {
                            followUpActions.Add("CreateDocumentAction");
                        }

						break;

				    // Status 3 has no assign, send or close actions; only reopen and follow-up
				    // documents remain, plus invoice management for "Case.Invoice".
				    case 3:
					    if (principal.IsInRole("Case.Reopen"))
						{
							followUpActions.Add("ReopenCaseAction");
						}

					    if (principal.IsInRole("Case.Invoice"))
					    {
					        followUpActions.Add("CaseInvoiceManagementAction");
					    }

						if (principal.IsInRole("8DReport.Case.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_case.Id))
						{
							followUpActions.Add("CreateEightDReportAction");
						}

						if (principal.IsInRole("KBA.Create"))
						{
							followUpActions.Add("CreateKBAFromCaseAction");
						}

						if (principal.IsInRole("Problem.Create"))
						{
							followUpActions.Add("CreateProblemFromCaseAction");
						}

						if (_case.messageCustomer)
						{
							followUpActions.Add("ResetMessageCustomerAction");
						}

						if (principal.IsInRole("Case.Quote.Create"))
						{
							followUpActions.Add("CreateQuotationAction");
						}

                        if (principal.IsInRole("Case.WordTemplate.Display") && templates > 0)
                        {
                            followUpActions.Add("CreateDocumentAction");
                        }

						break;

					//trash
				    case 4:
						if (principal.IsInRole("Case.Reopen"))
						{
							followUpActions.Add("ReopenCaseAction");
						}

						if (principal.IsInRole("KBA.Create"))
						{
							followUpActions.Add("CreateKBAFromCaseAction");
						}

						if (principal.IsInRole("8DReport.Case.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_case.Id))
						{
							followUpActions.Add("CreateEightDReportAction");
						}

						if (principal.IsInRole("Problem.Create"))
						{
							followUpActions.Add("CreateProblemFromCaseAction");
						}

						if (_case.messageCustomer)
						{
							followUpActions.Add("ResetMessageCustomerAction");
						}

						if (principal.IsInRole("Case.Quote.Create"))
						{
							followUpActions.Add("CreateQuotationAction");
						}

                        if (principal.IsInRole("Case.WordTemplate.Display") && templates > 0)
                        {
                            followUpActions.Add("CreateDocumentAction");
                        }

						break;
					default:
						// Any status outside -1 to 5 stops the whole call instead of returning a
						// partial list.
						throw new Exception("An unknown CaseStatus was supplied for support case with id: " + _case.Id + " and CaseStatus: " + _case.caseStatus);
				}

				// PrintAction is added after the status-specific actions, and only for a stored
				// case.
				if (principal.IsInRole("Case.Print") && _case.isPersistent())
				{
					followUpActions.Add("PrintAction");
				}
			}

			return followUpActions;
		}

		/// <summary>
		/// Clears the user on every case assigned to the given user and saves each one through the
		/// full SaveCase path. SendNotificationException is not caught here, so it ends the loop at
		/// that case.
		/// </summary>
		public void PushCasesBackToPoolForUser(User _user)
		{
			IList listOfCases = caseDAO.LoadCasesByAssignedUser(_user);
			for (int i = 0; i < listOfCases.Count; i++)
			{
				var case1 = (Case) listOfCases[i];
				case1.user = null;

				SaveCase(case1);
			}

			log.Info("Pushed " + listOfCases.Count + " cases of user " + _user.loginName + " back to pool!");
		}

		/// <summary>
		/// A history entry with the subject and raw message bytes is written only when the
		/// communication manager reports the message as sent; a null container counts as not sent.
		/// </summary>
		public virtual MessageContainer SendFreeFormNotificationAndCreateHistoryEntry(CommunicationType _type, string _fromString, string _toString, string _ccString, string _bccString, string _subject,
		                                                                              string _body, IList _attachments, Case _currentCase, byte[] _messageToLog)
		{
			MessageContainer messageContainer = communicationManager.SendFreeFormNotification(_type, _fromString, _toString, _ccString, _bccString, _subject, _body, _attachments);

			if (messageContainer != null && messageContainer.messageSent)
			{
				caseHistoryEntryManager.CreateCaseHistoryEntryOnMail(_currentCase, _subject, _messageToLog);
			}
			else
			{
				log.Info("Will not create a history entry for the mail because the mail was not sent.");
			}

			return messageContainer;
		}

		/// <summary>
		/// sends a given incident to the lowest support level with no support team and stores the changes to db
		/// </summary>
		[Spring.Transaction.Interceptor.Transaction]
		public void SendCaseToLowestSupportLevel(Case _incident)
		{
			if (_incident != null)
			{
				// The lowest level is looked up for this specific case, and the team is cleared so
				// the case returns unassigned at that level.
				_incident.supportLevel = supportLevelDAO.getLowestSupportLevelForCase(_incident);
				_incident.supportTeam = null;
                try
                {
                    // Notification failures are ignored here, so the level change is kept even
                    // when the mails fail.
                    SaveCase(_incident);
                }
                catch (SendNotificationException)
                {
                    // ignore
                }
			}
		}

		/// <summary>
		/// Runs only for cases that existed before this save and only when title or status changed.
		/// It adds one queue entry per remote relation instead of calling the remote systems
		/// directly.
		/// </summary>
		protected void SendUpdateForRemoteIncidentRelations(Case _case, Case _oldCase)
		{
			if (_oldCase.isPersistent())
			{
				if (!_oldCase.problemTitle.Equals(_case.problemTitle) || !_oldCase.caseStatus.Equals(_case.caseStatus))
				{
					User currentUser = null;

                    try
                    {
                        // A missing logged-in user raises UserNotFoundException, which is caught
                        // so the case's assigned user can be used instead.
                        currentUser = userContextManager.CurrentUser;
                    }
                    catch (UserNotFoundException){ }
                    
                    if(currentUser == null)
                    {
						//if no user is logged in (f.e. mail without login) take user of case
						currentUser = _case.user;
					}

					IList cList = remoteIncidentRelationManager.GetRemoteIncidentRelationList(_case);


					for (int i = 0; i < cList.Count; i++)
					{
						var remoteIncidentRelation = (RemoteIncidentRelation) cList[i];

						transactionQueueManager.AddElementToQueue(_case, remoteIncidentRelation, currentUser);
					}
				}
			}
		}

		/// <summary>
		/// Each notification has its own try/catch, so one failure does not stop the others. After
		/// all attempts, a single SendNotificationException is thrown if any of them failed.
		/// </summary>
		protected void SendCaseNotifications(Case _case, Case _oldCase, bool _caseWasNew, bool _notificationToSupportTeamsAboutImportantCaseUpdateRequired)
		{
			// The closure mail is sent only on the save that moves the status to 3.
			var notificationAboutCaseClosedToSupportTeamsRequired = _case.caseStatus != _oldCase.caseStatus && _case.caseStatus == 3;
			var notificationToOwnerAboutOwnerChangedRequired = _case.ownerUser != null && !_case.ownerUser.Equals(_oldCase.ownerUser);
			// The team-change mail needs a stored baseline, so a new case with a team does not
			// trigger it.
			var notificationToSupportTeamsAboutSupportTeamChange = _oldCase.isPersistent() && _case.supportTeam != null && !Persistent.AreEqual(_case.supportTeam, _oldCase.supportTeam);

			var throwSendNotificationException = false;

			if (_caseWasNew)
			{
				try
				{
					// The customer is told the case arrived outside working hours only when
					// working times are enabled and the current UTC time falls outside the
					// category's working-hour group.
					var outsideWorkingHours = globalSettings.enableWorkingTimes && !workingHourManager.IsWorkingHour(DateTime.UtcNow, _case.supportCategory.workingHourGroup);

					MessageContainer contactPersonToCustomerMailMessageContainer = communicationManager.SendNotificationToCustomerAboutCreatedCase(_case, outsideWorkingHours);

					if (contactPersonToCustomerMailMessageContainer != null && contactPersonToCustomerMailMessageContainer.messageSent)
					{
                        // The automatic customer mail goes into history only when it was actually
                        // sent.
                        caseHistoryEntryManager.CreateCaseHistoryEntryOnAutomaticMailSentToCustomer(_case, contactPersonToCustomerMailMessageContainer);
					}
				}
				catch (Exception exception)
				{
					throwSendNotificationException = true;
					log.Error("SendNotificationToCustomerAboutCreatedCase failed during SaveCase", exception);
				}
			}

			if (notificationAboutCaseClosedToSupportTeamsRequired)
			{
				try
				{
					communicationManager.SendNotificationAboutSupportCaseClosure(_case);
				}
				catch (Exception exception)
				{
					throwSendNotificationException = true;
					log.Error("SendNotificationAboutSupportCaseClosure failed during SaveCase", exception);
				}
			}

			if (_notificationToSupportTeamsAboutImportantCaseUpdateRequired)
			{
				try
				{
					communicationManager.SendNotificationToSupportTeamsAboutImportantCaseUpdate(_case);
				}
				catch (Exception exception)
				{
					throwSendNotificationException = true;
					log.Error("SendNotificationToSupportTeamsAboutImportantCaseUpdate failed during SaveCase", exception);
				}
			}

			if (notificationToSupportTeamsAboutSupportTeamChange)
			{
				try
				{
					communicationManager.SendNotificationToSupportTeamsAboutSupportTeamChange(_case);
				}
				catch (Exception exception)
				{
					throwSendNotificationException = true;
					log.Error("SendNotificationToCaseOwnerAboutOwnerChanged failed during SaveCase", exception);
				}
			}

			if (notificationToOwnerAboutOwnerChangedRequired)
			{
				try
				{
					communicationManager.SendNotificationToCaseOwnerAboutOwnerChanged(_case);
				}
				catch (Exception exception)
				{
					throwSendNotificationException = true;
					log.Error("SendNotificationToCaseOwnerAboutOwnerChanged failed during SaveCase", exception);
				}
			}

			// Thrown after every other step of SaveCase has finished; the NoRollbackFor setting on
			// the callers keeps the saved data.
			if (throwSendNotificationException)
			{
				throw new SendNotificationException();
			}
		}

		/// <summary>
		/// Sets status 0 and assigns the given user. HandleCaseStatusChanges then resumes or
		/// restarts escalation depending on the previous status.
		/// </summary>
		[Spring.Transaction.Interceptor.Transaction(NoRollbackFor = new Type[] { typeof(SendNotificationException) })]
		public virtual void ReopenCase(Case _case, User _user)
		{
			if (_case != null && _case.isPersistent())
			{
				_case.caseStatus = 0;
				_case.user = _user;

				try
				{
					SaveCase(_case);
				}
				catch (SendNotificationException ex)
				{
					// The failure is logged and rethrown, so the caller learns that the mails
					// failed while the reopen itself stays committed.
					log.Warn("Email for Reopening Incident (" + _case.boSupportCaseId + ") could not be sent.", ex);
					throw;
				}
			}
		}

		[Spring.Transaction.Interceptor.Transaction(NoRollbackFor = new Type[] { typeof(SendNotificationException) })]
		public void ResumeEscalationForIncident(Case _case, User _user)
		{
			if (_case != null && _case.isPersistent())
			{
				_case.caseStatus = 0;
				// Clears dateConsideredFinished before saving; ReopenCase leaves that date as it
				// was.
				_case.dateConsideredFinished = DateTime.MinValue;
				_case.user = _user;

				try
				{
					SaveCase(_case);
				}
				catch (SendNotificationException ex)
				{
					log.Warn("Email for Reopening Incident (" + _case.boSupportCaseId + ") could not be sent.", ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Each row's "tbSupportCaseID" column is converted to an Int64 Id and the case is loaded.
		/// A notification failure for one case is logged and the loop moves on; other exceptions
		/// stop it.
		/// </summary>
		public void ResumeEscalationForIncidents(DataTable _caseList, User _user)
		{
			if (_caseList != null && _caseList.Rows.Count > 0)
			{
				for (int i = 0; i < _caseList.Rows.Count; i++)
				{
					Case currentIncident = caseManager.GetCaseById(Convert.ToInt64((_caseList.Rows[i]["tbSupportCaseID"])));

					try
					{
						ResumeEscalationForIncident(currentIncident, _user);
					}
					catch (SendNotificationException)
					{
						log.Debug("Email for Reopening Incident (" + currentIncident.boSupportCaseId + ") could not be sent.");
					}
				}
			}
		}

		/// <summary>
		/// Assigns the user and saves, discarding any notification failure, so the assignment is
		/// kept even when the mails fail.
		/// </summary>
		public virtual void AssignCaseToUser(Case _currentIncident, User _ctUser)
		{
			_currentIncident.user = _ctUser;

            try
            {
                SaveCase(_currentIncident);
            }
            catch (SendNotificationException)
            {
                // ignore
            }
		}

		/// <summary>
		/// Set the flag "MessageCustomer" on all cases associated to the problem
		/// </summary>
		[Spring.Transaction.Interceptor.Transaction]
		public void SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(Problem _problem)
		{
			// Each associated case is updated through caseManager, not through SaveCase, so the
			// save workflow here does not run for them.
			IList caseList = caseManager.GetAssociatedIncidentsByProblem(_problem);

			for (int i = 0; i < caseList.Count; i++)
			{
			    var caseItem = caseList[i] as Case;
                caseManager.SetMessageCustomerFlag(caseItem, _problem);
			}
		}

		private bool IsFirstResponseActionAvailableIgnoreStatus(Case _case, IPrincipal _principalUser)
		{
		    // Offered only while no first response has been recorded, with MinValue meaning none;
		    // the case status is not checked.
		    return _principalUser.IsInRole("Case.ReactionTime") && _case.dateFirstResponse == DateTime.MinValue;
        }

		
		/// <summary>
		/// At the lowest level the case is checked and closed. Above it the user is removed and the
		/// level is lowered, by one step or straight to the lowest level when closeCaseToFirstLevel
		/// is set.
		/// </summary>
		[Spring.Transaction.Interceptor.Transaction(NoRollbackFor = new Type[] { typeof(SendNotificationException) })]
		public void CloseCaseOrSendToLowerLevel(Case _case)
		{
			SupportLevel lowestLevel = supportLevelManager.GetLowestSupportLevel();

			// Compares level numbers, not level objects, with the global lowest level from
			// GetLowestSupportLevel.
			if (_case.supportLevel.level == lowestLevel.level)
			{
				// Must pass before any field changes, so a case with open problems or unfinished
				// service calls is left untouched.
				VerifyCaseClosable(_case);
				_case.caseStatus = 3;
				_case.dateClosed = DateTime.UtcNow;
			}
			else
			{
				_case.user = null;
				// Example: level 3 with lowest level 1 becomes 2, or 1 when closeCaseToFirstLevel
				// is set.
				SupportLevel supportLevel =
					globalSettings.closeCaseToFirstLevel ? lowestLevel : supportLevelManager.GetSupportLevelByLevel(_case.supportLevel.level - 1);
				_case.supportLevel = supportLevel;
			}

			_case.dateConsideredFinished = DateTime.MinValue;

			// Reaction and solution times are recalculated from the new level or status before the
			// save.
			_case.reactionTime = caseManager.CalculateReactionTime(_case);
			_case.solutionTime = caseManager.CalculateSolutionTime(_case);

			SaveCase(_case);
		} 

		/// <summary>
		/// Throws ProblemsNotClosedException when any problem linked to the case is still open, and
		/// otherwise returns without a value.
		/// </summary>
		public void VerifyCaseClosable(Case _case)
		{
			int numberOfUnclosedProblems = problemManager.GetNumberOfUnclosedProblemsByCase(_case);

			if (numberOfUnclosedProblems > 0)
			{
				throw new ProblemsNotClosedException();
			}

			// Service calls block closing only when the global setting forbids open calls and the
			// case has a task header.
			if (!globalSettings.CloseCaseWithOpenServiceCallsAllowed)
			{
				if (_case.TaskHeader != null)
				{
					var allServiceCallsFinished = serviceCallManager.AreAllServiceCallsFinal(_case);

					if (!allServiceCallsFinished)
					{
						throw new ServiceCallsNotFinishedException();
					}
				}
			}
		}

		//Returns true if saving is not possible
		public bool CheckIfCaseSavedBySomeoneElse(ref Case _currentIncident, bool _noRedirectIfCaseInPool)
		{
			// Returns true and replaces the caller's case with the stored copy when the stored
			// case is in the pool and the flag does not suppress that, or when its assigned user
			// differs from the caller's copy.
			bool caseEdited = false;

			if (_currentIncident != null && _currentIncident.isPersistent())
			{
				var caseFromDB = caseManager.GetCaseById(_currentIncident.Id);
				// Evaluated as (pool and not suppressed) or user differs. Example: with the flag
				// true and a stored user of null, the case is reported only if the caller's copy
				// has a user.
				if (caseFromDB.user == null && !_noRedirectIfCaseInPool || !Persistent.AreEqual(caseFromDB.user, _currentIncident.user))
				{
					_currentIncident = caseFromDB;
					caseEdited = true;
				}
			}
			return caseEdited;
		}
    }
}

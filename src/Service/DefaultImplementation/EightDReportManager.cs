/*
 * Creates 8D reports, saves them and changes their status, and keeps the side effects of each save
 * in step. Every save path, including the two create methods and both status setters, goes through
 * SaveEightDReport. That method compares the report with its stored state and, when the
 * responsible user or the status changes, updates history entries, team membership and
 * notifications. The DAO and managers are injected through write-only properties and must be set
 * before the methods that use them are called.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
	public class EightDReportManager : IEightDReportManager
	{
		#region Private Members
		private static readonly ILog log = LogManager.GetLogger(typeof(EightDReportManager));
		private ICommunicationManager communicationManager = null;
		private IEightDReportDAO eightDReportDAO = null;
		private IEightDReportHistoryEntryManager eightDReportHistoryEntryManager = null;
		private ICaseHistoryEntryManager caseHistoryEntryManager = null;
		private IEightDReportTeamMemberManager eightDReportTeamMemberManager = null;
		private IEightDReportAndConfigurationItemRelationManager eightDReportAndConfigurationItemRelationManager = null;
		private IEightDReportMeasureManager eightDReportMeasureManager;
		#endregion Private Members

		#region Public Setters
		public ICommunicationManager CommunicationManager { set { communicationManager = value; } }
		public IEightDReportDAO EightDReportDAO { set { eightDReportDAO = value; } }
		public IEightDReportMeasureManager EightDReportMeasureManager { set { eightDReportMeasureManager = value; } }
		public ICaseHistoryEntryManager CaseHistoryEntryManager { set { caseHistoryEntryManager = value; } }
		public IEightDReportHistoryEntryManager EightDReportHistoryEntryManager { set { eightDReportHistoryEntryManager = value; } }
		public IEightDReportTeamMemberManager EightDReportTeamMemberManager { set { eightDReportTeamMemberManager = value; } }
		public IEightDReportAndConfigurationItemRelationManager EightDReportAndConfigurationItemRelationManager { set { eightDReportAndConfigurationItemRelationManager = value; } }
		#endregion Public Setters

		#region IEightDReportManager Members
		#region Public Methods

		/// <summary>
		/// A new report is compared with a freshly constructed report, so its responsible user and
		/// status are checked against that object's default values.
		/// </summary>
		public void SaveEightDReport(EightDReport _eightDReport)
		{
			EightDReport prevEightDReport = new EightDReport();
			if (_eightDReport.isPersistent()) prevEightDReport = GetEightDReportById(_eightDReport.Id);
			else
			{
				// A new report is saved once to obtain its Id, which becomes the business-object
				// id when none was given. A creation history entry is written before the second
				// save below stores that id.
				_eightDReport.DateCreated = DateTime.UtcNow;
				eightDReportDAO.Save(_eightDReport);
				if (_eightDReport.BoEightDReportId.Equals(string.Empty))
					_eightDReport.BoEightDReportId = _eightDReport.Id.ToString();
				eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportCreated(_eightDReport);
			}
			eightDReportDAO.Save(_eightDReport);

			// On a responsible change, a failed notification is only logged, so the owner is still
			// added to the team and the history entry is still written.
			if (!_eightDReport.User.Equals(prevEightDReport.User))
			{
				try { communicationManager.SendNotificationToResponsibleAboutEightDReportResponsibleChange(_eightDReport); } catch (SendNotificationException ex) { log.Error("SendNotificationToResponsibleAboutEightDReportResponsibleChange failed during SaveEightDReport", ex); }
				eightDReportTeamMemberManager.AddOwnerToEightDReportTeamMemberList(_eightDReport);
				eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportResponsibleChanged(_eightDReport);
			}

			// Statuses are compared as ints, and SetStatusCompleted and SetStatusOpen rely on this
			// check to record their change.
			if (_eightDReport.Status != prevEightDReport.Status)
				eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportStatusChanged(_eightDReport);
		}

		public EightDReport GetEightDReportById(long _id)
		{
			return (eightDReportDAO.LoadById(_id));
		}

		public EightDReport GetEightDReportByProblem(Problem _problem)
		{
			return (eightDReportDAO.LoadByProblem(_problem));
		}

		/// <summary>
		/// Builds an open report whose title and description come from the problem. The problem
		/// history entry and the configuration item relations are added only after SaveEightDReport
		/// has persisted the report.
		/// </summary>
		public void CreateAndSaveEightDReportByProblem(Problem _problem, User _eightDReportResponsibleUser, Mandator _mandator)
		{
			EightDReport newEightDReport = new EightDReport();

			newEightDReport.Mandator = _mandator;
			newEightDReport.Status = (int)EightDReport.Statuses.Open;
			newEightDReport.SupportCase = _problem;
			newEightDReport.Title = _problem.problemTitle;
			newEightDReport.Description = _problem.problemDescription;
			newEightDReport.User = _eightDReportResponsibleUser;

			this.SaveEightDReport(newEightDReport);
			caseHistoryEntryManager.CreateProblemHistoryEntryOnEightDReportCreated(_problem);
			this.eightDReportAndConfigurationItemRelationManager.AddEightDReportAndConfigurationItemsRelationsFromProblem(newEightDReport, _problem);
		}

		/// <summary>
		/// Follows the same steps as the problem variant, but writes a case history entry and
		/// copies configuration item relations from the case.
		/// </summary>
		public void CreateAndSaveEightDReportByCase(Case _case, User _eightDReportResponsibleUser, Mandator _mandator)
		{
			EightDReport newEightDReport = new EightDReport();

			newEightDReport.Mandator = _mandator;
			newEightDReport.Status = (int)EightDReport.Statuses.Open;
			newEightDReport.SupportCase = _case;
			newEightDReport.Title = _case.problemTitle;
			newEightDReport.Description = _case.problemDescription;
			newEightDReport.User = _eightDReportResponsibleUser;

			this.SaveEightDReport(newEightDReport);
			caseHistoryEntryManager.CreateCaseHistoryEntryOnEightDReportCreated(_case);
			this.eightDReportAndConfigurationItemRelationManager.AddEightDReportAndConfigurationItemsRelationsFromCase(newEightDReport, _case);
		}

		public int GetEightDReportStatusByCase(Case _case)
		{
			return eightDReportDAO.GetStatusByCase(_case);
		}

		public EightDReport GetEightDReportByCase(Case _case)
		{
			return (eightDReportDAO.LoadByCase(_case));
		}

		/// <summary>
		/// Done is the only status for which this returns true.
		/// </summary>
		public bool CheckIfEightDReportIsReadOnly(EightDReport _currentEightDReport)
		{
			return _currentEightDReport.Status == (int)EightDReport.Statuses.Done;
		}

		public bool CheckIfEightDReportForCaseIsAvailable(long _caseId)
		{
			return eightDReportDAO.CheckIsEightDReportForCaseAvailable(_caseId);
		}

		/// <summary>
		/// Owners are matched by Id, so two separate User objects for the same stored user match.
		/// </summary>
		public bool CheckIfUserIsEightDReportOwner(User _user, EightDReport _currentEightDReport)
		{
			return _user.Id == _currentEightDReport.User.Id;
		}

		/// <summary>
		/// Status is set to Done before the measure update so the measure manager sees the
		/// completed report. The save then writes a status history entry if the stored status was
		/// different.
		/// </summary>
		public void SetStatusCompleted(EightDReport _currentEightDReport)
		{
			_currentEightDReport.Status = (int)EightDReport.Statuses.Done;
			this.eightDReportMeasureManager.UpdateMeasureStatusFromEightDReportWhenStatusCompleteIsSet(_currentEightDReport);
			this.SaveEightDReport(_currentEightDReport);
		}

		public void SetStatusOpen(EightDReport _currentEightDReport)
		{
			_currentEightDReport.Status = (int)EightDReport.Statuses.Open;
			this.SaveEightDReport(_currentEightDReport);
		}

		/// <summary>
		/// The email is sent first, and if sending throws, no history entry is written. The entry
		/// is tied to _currentReport and stores the subject and the given content bytes.
		/// </summary>
		public void SendFreeFormNotificationAndCreateHistoryEntry(EightDReport _currentReport, CommunicationType _communicationType, string _from, string _to, string _cc, string _bcc, string _subject, string _body, IList _attachments, CalsaVel.Domain.EightDReport _eightDReport, byte[] _content)
		{
			communicationManager.SendFreeFormNotification(_communicationType, _from, _to, _cc, _bcc, _subject, _body, _attachments);
			eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnSendEmail(_currentReport, _subject, _content);
		}
		#endregion Public Methods
		#endregion IEightDReportManager Members
	}
}

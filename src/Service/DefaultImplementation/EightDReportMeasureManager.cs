/*
 * Manages 8D report measures: saving them with escalation-date bookkeeping and history entries,
 * deriving their status from a linked request for change or from report completion, deciding
 * read-only state and sending escalation notifications. Save is the hub; both status-sync methods
 * change Status and then call Save. Save compares the measure with what GetMeasureById returns for
 * its Id and asks the history-entry manager to record creation and changes to status, escalation
 * level and request for change. The three collaborators are set through write-only properties and
 * must be injected before use.
 */
using System;
using System.Data;
using System.Collections;

using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Summary description for EightDReportMeasureManager.
	/// </summary>
	public class EightDReportMeasureManager : IEightDReportMeasureManager
	{
		public ICommunicationManager CommunicationManager
		{
			set {communicationManager = value;}
		}

		public IEightDReportMeasureDAO EightDReportMeasureDAO
		{
			set {eightDReportMeasureDAO = value;}
		}

		public IEightDReportHistoryEntryManager EightDReportHistoryEntryManager
		{
			set {eightDReportHistoryEntryManager = value;}
		}

		/// <summary>
		/// For a new measure, DateStart defaults to the current UTC time when unset and is clamped
		/// to DateEnd so the span is not negative. Escalation then starts at level 0, the first
		/// escalation date is computed, and one save obtains an Id. That Id is copied into an empty
		/// BoEightDReportMeasureId and a creation entry is recorded. New and existing measures then
		/// both go through the change checks and a final save.
		/// </summary>
		public void Save(EightDReportMeasure _measure)
		{
			// This is the baseline for the change checks. For a new measure it stays freshly
			// constructed, so each check compares against its default values.
			EightDReportMeasure oldMeasureCopy = new EightDReportMeasure();

			if (_measure.isPersistent())
			{
				oldMeasureCopy = GetMeasureById(_measure.Id);
			}
			else
			{

				if (_measure.DateStart == DateTime.MinValue)
				{
					_measure.DateStart = DateTime.UtcNow;
				}

				if (_measure.DateStart > _measure.DateEnd)
				{
					_measure.DateStart = _measure.DateEnd;
				}

				_measure.EscalationLevel = 0;
				CalculateNextEscalationDate(_measure);

				eightDReportMeasureDAO.Save(_measure);

				if (_measure.BoEightDReportMeasureId.Equals(string.Empty))
				{
					_measure.BoEightDReportMeasureId = _measure.Id.ToString();
				}

				// Create history entry on measure created
				this.eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportMeasureCreated(_measure);
				

			}

			// A moved deadline restarts escalation at level 0 and recalculates the next date from
			// the new span. This runs before the save so that the reset is persisted.
			if (_measure.DateEnd != oldMeasureCopy.DateEnd)
			{
				ResetEscalationDateAndLevel(_measure);
			}

			eightDReportMeasureDAO.Save(_measure);

			// Each differing aspect writes its own history entry after the save, so one call can
			// record several entries.
			if (_measure.Status != oldMeasureCopy.Status)
			{
				this.eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportMeasureStatusChanged(_measure);
			}

			if (_measure.EscalationLevel != oldMeasureCopy.EscalationLevel)
			{
				this.eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportMeasureEscalationLevelChanged(_measure);
			}

			// Only linking a request for change where none was linked is recorded; replacing or
			// removing one writes nothing.
			if (_measure.RequestForChange != null && oldMeasureCopy.RequestForChange == null)
			{
				this.eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnRequestForChangeCreated(_measure);
			}

		}

		private EightDReportMeasure ResetEscalationDateAndLevel(EightDReportMeasure _measure)
		{
			_measure.EscalationLevel = 0;
			CalculateNextEscalationDate(_measure);
			return _measure;
		}

		/// <summary>
		/// The next escalation falls at a share of the DateStart-to-DateEnd span that grows with
		/// the level: 50% at level 0, 75% at 1 and 100% at 2. Example: start on day 0 and end on
		/// day 10 give day 5 at level 0 and day 7.5 at level 1. At level 3 or any other level the
		/// offset stays 0, so the date becomes DateStart. The span is divided by 100 before
		/// multiplying, which drops remainders below 100 ticks.
		/// </summary>
		public EightDReportMeasure CalculateNextEscalationDate(EightDReportMeasure _measure)
		{
			TimeSpan ts = new TimeSpan(_measure.DateEnd.Ticks - _measure.DateStart.Ticks);
			int currentEscalationLevel = _measure.EscalationLevel;
			long escalationDateInTicks = 0;

			switch (currentEscalationLevel)
			{
				case 0:
					escalationDateInTicks = ts.Ticks / 100 * 50;
					break;
				case 1:
					escalationDateInTicks = ts.Ticks / 100 * 75;
					break;
				case 2:
					escalationDateInTicks = ts.Ticks / 100 * 100;
					break;
				case 3:
					break;
				default:
					break;
			}

			// A negative offset occurs only when DateEnd precedes DateStart, and it leaves
			// NextEscalationDate unchanged.
			if (escalationDateInTicks >= 0)
			{
				_measure.NextEscalationDate = _measure.DateStart.AddTicks(escalationDateInTicks);
			}

			return _measure;

		}

		public EightDReportMeasure GetMeasureById(long _id)
		{
			return eightDReportMeasureDAO.LoadById(_id);
		}

		public void DeleteMeasure(EightDReportMeasure _eightDReportMeasure)
		{
			eightDReportMeasureDAO.DeleteMeasure(_eightDReportMeasure);

			// Create history entry on measure deleted
			this.eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportMeasureDeleted(_eightDReportMeasure);
		}

		public IList GetAllMeasuresByDiscriminatorAndEightDReport(String _discriminator, EightDReport _report)
		{
			return eightDReportMeasureDAO.LoadAllMeasuresByDiscriminatorAndEightDReport(_discriminator, _report);
		}

		public DataTable GetAllMeasuresByDiscriminatorAndEightDReportInDataTable(String _discriminator, EightDReport _report, String _sortColumn, String _sortDirection)
		{
			return eightDReportMeasureDAO.LoadAllMeasuresByDiscriminatorAndEightDReportInDataTable(_discriminator, _report, _sortColumn, _sortDirection);
		}

		public IList GetAllMeasuresByEightDReport(EightDReport _report)
		{
			return eightDReportMeasureDAO.LoadAllMeasuresEightDReport(_report);
		}

		public DataTable GetAllMeasuresByEightDReportInDataTable(EightDReport _report, String _sortColumn, String _sortDirection)
		{
			return eightDReportMeasureDAO.LoadAllMeasuresByEightDReportInDataTable(_report, _sortColumn, _sortDirection);
		}

		/// <summary>
		/// Copies a request for change's numeric status onto its linked measure: 1 to 4 give open,
		/// 5 pending, 6 closed and 7 complete, while 8 gives open and unlinks the request. Any
		/// other value keeps the current status. An EmptyResultDataAccessException means there is
		/// no linked measure, and nothing happens. Measures of a completed report are never
		/// changed, and changes are saved through Save so that history entries are written.
		/// </summary>
		public void UpdateMeasureStatusFromRequestForChange(RequestForChange _requestForChange,RequestForChange _oldRequestForChange)
		{
			EightDReportMeasure currentMeasure;
			try
			{
				currentMeasure = eightDReportMeasureDAO.GetMeasureFromRequestForChange(_requestForChange);
			}
			catch (Spring.Dao.EmptyResultDataAccessException)
			{
				currentMeasure = null;
			}

			if (currentMeasure != null)
			{
				if (currentMeasure.EightDReport.Status != EightDReport.EIGHTDREPORT_STATUS_COMPLETE)
				{
					// A change to 7 from any previous status other than 3 closes the measure; only
					// a move from 3 to 7 reaches the switch and completes it.
					if (_oldRequestForChange.status != 3 
						&& _requestForChange.status == 7)
						currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_CLOSED;
					else
					{
						switch (_requestForChange.status)
						{
							case 1:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN;
								break;
							case 2:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN;
								break;
							case 3:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN;
								break;
							case 4:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN;
								break;
							case 6:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_CLOSED;
								break;
							case 5:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_PENDING;
								break;
							case 7:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_COMPLETE;
								break;
							case 8:
								currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN;
								currentMeasure.RequestForChange = null;
								break;
							default:
								break;
						}
					}
					this.Save(currentMeasure);
				}
			}
		}

		/// <summary>
		/// Open measures become closed and pending ones complete, each saved individually through
		/// Save; measures in any other status are left unchanged.
		/// </summary>
		public void UpdateMeasureStatusFromEightDReportWhenStatusCompleteIsSet(EightDReport _currentEightDReport)
		{
			IList measures = GetAllMeasuresByEightDReport(_currentEightDReport);
			foreach(EightDReportMeasure currentMeasure in measures)
			{
				switch (currentMeasure.Status)
				{
					case EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN:
						currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_CLOSED;
						this.Save(currentMeasure);
						break;
					case EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_PENDING:
						currentMeasure.Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_COMPLETE;
						this.Save(currentMeasure);
						break;
				}
			}
		}

		/// <summary>
		/// A null request for change is passed on as Id 0, which the overload treats as unlinked.
		/// </summary>
		public bool CheckIfEightDReportMeasureIsReadOnly(EightDReportMeasure _currentEightDReportMeasure, EightDReport _currentEightDReport)
		{
			long tbRequestForChangeID;
			if (_currentEightDReportMeasure.RequestForChange == null)
				tbRequestForChangeID = 0;
			else
				tbRequestForChangeID = _currentEightDReportMeasure.RequestForChange.Id;

			return this.CheckIfEightDReportMeasureIsReadOnly(_currentEightDReportMeasure.Status, tbRequestForChangeID, _currentEightDReport);
		}

		/// <summary>
		/// Returns read-only when the measure is complete, the report is complete, or any request
		/// for change is linked (non-zero Id).
		/// </summary>
		public bool CheckIfEightDReportMeasureIsReadOnly(int _eightDReportMeasureStatus, long _tbRequestForChangeID, EightDReport _currentEightDReport)
		{
			return (_eightDReportMeasureStatus == EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_COMPLETE
					|| _currentEightDReport.Status == EightDReport.EIGHTDREPORT_STATUS_COMPLETE
					|| (_tbRequestForChangeID != 0));
		}

		public bool CheckIfEightDReportMeasureExistingWithStatusOpenOrComplete(EightDReport _currentEightDReport)
		{
			return eightDReportMeasureDAO.CheckIfEightDReportMeasureExistingWithStatusOpenOrComplete(_currentEightDReport);
		}

		public IList GetEightDReportMeasuresMeetingRequirementsForEscalation()
		{
			return this.eightDReportMeasureDAO.LoadEightDReportMeasuresMeetingRequirementsForEscalation();
		}

		public void SendMeasureEscalationMailAndCreateHistoryEntry(EightDReportMeasure _currentMeasure)
		{
			// The messages returned by the communication manager are passed on to the
			// history-entry call.
			MessageContainer messages = this.communicationManager.SendNotificationToResponsibleOfMeasureAndEightDReportAboutMeasureEscalation(_currentMeasure);
			this.eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportMeasureEscalationMailSend(_currentMeasure, messages);
		}

		private ICommunicationManager communicationManager;
		private IEightDReportMeasureDAO eightDReportMeasureDAO;
		private IEightDReportHistoryEntryManager eightDReportHistoryEntryManager;

	}
}

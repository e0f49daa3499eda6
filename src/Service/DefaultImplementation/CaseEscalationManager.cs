/*
 * Keeps a case's escalation deadlines (overdue, level 1 and level 2) in step with its priority
 * thresholds, storing every result on the case's own fields and using DateTime.MinValue as the "no
 * deadline" marker. RestartEscalation resets the escalation state and then calls
 * UpdateCaseEscalationDates, which computes each deadline from dateEscalationStart through the
 * working hour manager. UpdateCaseEscalationDatesOnResume finds when the case was last put on hold
 * and shifts the start and the unreached deadlines by the length of that pause. Both managers must
 * be injected through the write-only properties before use.
 */
using System;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    using CalsaVel.Domain;
    using Spring.Dao;

    /// <summary>
    /// Description of CaseEscalationManager.
    /// </summary>
    public class CaseEscalationManager : ICaseEscalationManager
    {
        private static ILog log = LogManager.GetLogger(typeof (CaseEscalationManager));

        /// <summary>
        /// Used only on resume, to find the moment the case last changed to on hold.
        /// </summary>
        private ICaseHistoryEntryManager caseHistoryEntryManager;

        /// <summary>
        /// Computes end dates and date differences within the working hour group of the case's
        /// support category.
        /// </summary>
        private IWorkingHourManager workingHourManager;

        public ICaseHistoryEntryManager CaseHistoryEntryManager
        {
            set { caseHistoryEntryManager = value; }
        }

        public IWorkingHourManager WorkingHourManager
        {
            set { workingHourManager = value; }
        }

        public void RestartEscalation(Case _case, bool _enableWorkingTimes)
        {
            _case.dateEscalationStart = DateTime.UtcNow;
            // MinValue marks these dates as unset, the same marker the deadline fields use.
            _case.dateConsideredFinished = DateTime.MinValue;
            _case.dateFirstResponse = DateTime.MinValue;

            _case.isOverdue = false;
            _case.escalationLevel = 0;
            UpdateCaseEscalationDates(_case, _enableWorkingTimes);
        }

        public void UpdateCaseEscalationDates(Case _case, bool _enableWorkingTimes)
        {
            // With working times disabled, nothing is recalculated and the deadline fields keep
            // their earlier values.
            if (_enableWorkingTimes)
            {
                //update date_escalation_overdue
                if (_case.priority.overdueThreshold > 0)
                {
                    _case.dateEscalationOverdue = workingHourManager.CalculateEndDate(
                        _case.dateEscalationStart, _case.priority.overdueThreshold, _case.supportCategory.workingHourGroup);
                } else
                {
                    _case.dateEscalationOverdue = DateTime.MinValue;
                }

                //update date_escalation_level_1
                if (_case.priority.escalationLevel1Threshold > 0)
                {
                    _case.dateEscalationLevel1 = workingHourManager.CalculateEndDate(
                        _case.dateEscalationStart, _case.priority.escalationLevel1Threshold, _case.supportCategory.workingHourGroup);
                } else
                {
                    _case.dateEscalationLevel1 = DateTime.MinValue;
                }

                //update date_escalation_level_2
                if (_case.priority.escalationLevel2Threshold > 0)
                {
                    _case.dateEscalationLevel2 = workingHourManager.CalculateEndDate(
                        _case.dateEscalationStart, _case.priority.escalationLevel2Threshold, _case.supportCategory.workingHourGroup);
                } else
                {
                    _case.dateEscalationLevel2 = DateTime.MinValue;
                }

                //if level_2 is skipped when the _case is already in level_2
                if (_case.escalationLevel != 2)
                {
                    _case.dateEscalationLevel2Mail = DateTime.MinValue;
                }
            }
        }

        public void UpdateCaseEscalationDatesOnResume(Case _case, bool _enableWorkingTimes)
        {
            // get the time the case had been put on hold.
            CaseHistoryEntry lastCaseStatusChangeHistoryEntry = null;
            // If the history lookup fails with a wrong result size, the error is only logged, the
            // entry stays null, and the no-history branch below runs.
            try
            {
                lastCaseStatusChangeHistoryEntry =
                    caseHistoryEntryManager.GetNewestCaseHistoryEntryForCaseStatusChangeToOnHoldByCase(
                        _case);
            } catch (IncorrectResultSizeDataAccessException e)
            {
                log.Error("Incorrect Result Size.", e);
            }

            if (lastCaseStatusChangeHistoryEntry != null)
            {
                DateTime timeCaseStatusChangedOnHold = lastCaseStatusChangeHistoryEntry.dateCreated;

                // if a new history entry has been created but... the escalation is restarted after Checkstyle: ignore LineLength
                // the status change to on hold -> set the time back to the time before the time
                // when the history entry was reported.
                if (_case.dateEscalationStart.CompareTo(timeCaseStatusChangedOnHold) > 0)
                {
                    timeCaseStatusChangedOnHold = _case.dateEscalationStart;
                }

                if (_enableWorkingTimes)
                {
                    // The start becomes now, and each deadline not yet reached keeps its remaining
                    // working time. That remainder is the difference from the pause start to the
                    // old deadline, and it is added again from now.
                    _case.dateEscalationStart = DateTime.UtcNow;
                    //restart overdue counter

                    if (!_case.isOverdue && _case.priority.overdueThreshold > 0)
                    {
                        int dateDiff = workingHourManager.CalculateDateDiff(
                            timeCaseStatusChangedOnHold, _case.dateEscalationOverdue, _case.supportCategory.workingHourGroup);

                        _case.dateEscalationOverdue = workingHourManager.CalculateEndDate(
                            _case.dateEscalationStart, dateDiff, _case.supportCategory.workingHourGroup);
                    }

                    //restart level_1 counter
                    if (_case.escalationLevel < 1 && _case.priority.escalationLevel1Threshold > 0)
                    {
                        int dateDiff = workingHourManager.CalculateDateDiff(
                            timeCaseStatusChangedOnHold, _case.dateEscalationLevel1, _case.supportCategory.workingHourGroup);

                        _case.dateEscalationLevel1 = workingHourManager.CalculateEndDate(
                            _case.dateEscalationStart, dateDiff, _case.supportCategory.workingHourGroup);
                    }

                    //restart level_2 counter
                    if (_case.escalationLevel < 2 && _case.priority.escalationLevel2Threshold > 0)
                    {
                        int dateDiff = workingHourManager.CalculateDateDiff(
                            timeCaseStatusChangedOnHold, _case.dateEscalationLevel2, _case.supportCategory.workingHourGroup);

                        _case.dateEscalationLevel2 = workingHourManager.CalculateEndDate(
                            _case.dateEscalationStart, dateDiff, _case.supportCategory.workingHourGroup);
                    }
                }
                else
                {
                    // Without working times, only the start is pushed forward by the wall-clock
                    // pause. For example, a pause from 10:00 to 12:30 moves the start 150 minutes
                    // later.
                    var timeDiff = new TimeSpan(DateTime.UtcNow.Ticks - timeCaseStatusChangedOnHold.Ticks);
                    _case.dateEscalationStart = _case.dateEscalationStart.AddMinutes(timeDiff.TotalMinutes);
                }
            }
            else
            {
                // the cases should have been put on hold at least once when we get here...
                if (_enableWorkingTimes)
                {
                    // With no on-hold entry and working times enabled, this throws unless all
                    // three deadlines are MinValue. With working times disabled, nothing changes.
                    if (!(_case.dateEscalationOverdue.Equals(DateTime.MinValue)
                        && _case.dateEscalationLevel1.Equals(DateTime.MinValue)
                        && _case.dateEscalationLevel2.Equals(DateTime.MinValue))
                    )
                    {
                        log.Error("CaseId: " + _case.Id);
                        throw new Exception("No History Entry with CaseStatus.OnHold!");
                    }
                  
                }
            }


        }
    }
}

/*
 * Saves a case once at each workflow status from 0 up to its target status, then saves it again at
 * the target, and collects notification failures along the way. A target of 5 skips the
 * intermediate steps and gets one save at status 0 before the final save. A captured notification
 * exception is rethrown only after every save has run.
 */
using System;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseTemplateWorkflowManager : CaseWorkflowManager, ICaseTemplateWorkflowManager
    {
        public void SaveCaseWithStatusWorkflow(Case _case)
        {
            // Rejects -1 and any value not listed in CaseStatus.CaseStatuses before the case is
            // modified.
            VerifyCaseStatus(_case);

            CalsaVel.Support.SendNotificationException sendNotificationException = null;
            var oldStatus = _case.caseStatus;
            _case.caseStatus = 0;

            if (oldStatus == 5)
            {
                sendNotificationException = SaveCaseAndCatchSendNotificationException(_case);
            }
            else
            {
                // Saves once at each status below the target. For example, target 3 saves at 0, 1
                // and 2, while target 0 skips the loop. Any other target above 4 reaches 4, and
                // then GetNextStatus throws.
                while (_case.caseStatus != oldStatus)
                {
                    // The ?? keeps the most recent notification failure, so earlier ones are only
                    // logged.
                    sendNotificationException = SaveCaseAndCatchSendNotificationException(_case) ?? sendNotificationException;
                    _case.caseStatus = GetNextStatus(_case.caseStatus);
                }
            }

            // Restores the requested status for the final save, which runs on both paths.
            _case.caseStatus = oldStatus;
            sendNotificationException = SaveCaseAndCatchSendNotificationException(_case) ?? sendNotificationException;

            if (sendNotificationException != null)
                throw sendNotificationException;
        }

        private void VerifyCaseStatus(Case _case)
        {
            if (_case.caseStatus.Equals(-1) || !CaseStatus.CaseStatuses.Contains(_case.caseStatus))
                throw new System.ArgumentException("Invalid CaseStatus: " + _case.caseStatus);
        }

        /// <summary>
        /// Turns a notification failure from SaveCase into a return value so that later saves still
        /// run. Any other exception propagates.
        /// </summary>
        public virtual SendNotificationException SaveCaseAndCatchSendNotificationException(Case _case)
        {
            SendNotificationException sendNotificationException = null;
            try
            {
                SaveCase(_case);
            }
            catch (SendNotificationException sne)
            {
                log.Warn("Error sending notification when saving Case.", sne);
                sendNotificationException = sne;
            }
            return sendNotificationException;
        }

        private int GetNextStatus(int _currentStatus)
        {
            switch (_currentStatus)
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 4;
                default:
                    throw new System.ArgumentOutOfRangeException("No status workflow defined for status: " +
                        CaseStatus.getName(_currentStatus) + ", status id: " + _currentStatus);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using CalsaVel.SapRequestService;

namespace CalsaVel.Support
{
    /// <summary>
    /// Sorts an ERP service-request reply into info, warning and error notes, grouped by TypeID.
    /// </summary>
    public class SapNotificationServiceResponseContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SapNotificationServiceResponseContainer"/> class.
        /// </summary>
        /// <param name="_sapNotificationServiceResponse">The _sap notification service response.</param>
        public SapNotificationServiceResponseContainer(SrvcReqERPCrteConfMsg_s_V1 _sapNotificationServiceResponse)
        {
            // The response, its ServiceRequest, its Log and Log.Item must be non-null, or this
            // constructor throws.
            SapNotificationId = _sapNotificationServiceResponse.ServiceRequest.ID;
            InfoMessages = new Dictionary<string, List<string>>();
            WarnMessages = new Dictionary<string, List<string>>();
            ErrorMessages = new Dictionary<string, List<string>>();

            //LogItems
            if (_sapNotificationServiceResponse.Log.Item.Length > 0)
            {
                // Severity 1 is info, 2 is warning and anything above 2 is error. Codes below 1
                // are dropped.
                List<NOSC_LogItem> infoLogItems =
                    _sapNotificationServiceResponse.Log.Item.Where(logItems => Convert.ToInt32(logItems.SeverityCode) == 1).ToList();

                List<NOSC_LogItem> warnLogItems =
                    _sapNotificationServiceResponse.Log.Item.Where(logItems => Convert.ToInt32(logItems.SeverityCode) == 2).ToList();

                List<NOSC_LogItem> errorLogItems =
                    _sapNotificationServiceResponse.Log.Item.Where(logItems => Convert.ToInt32(logItems.SeverityCode) > 2).ToList();

                // Empty lists add no keys, so ContainsMessages stays false when every code is
                // below 1.
                AddLogItems(infoLogItems, InfoMessages);
                AddLogItems(warnLogItems, WarnMessages);
                AddLogItems(errorLogItems, ErrorMessages);
            }
        }

        /// <summary>
        /// Gets or sets the sap notification id.
        /// </summary>
        public string SapNotificationId { get; set; }

        /// <summary>
        /// Gets a value indicating whether SAP response indicates success; otherwise, <c>false</c>.
        /// </summary>
        public bool Successful
        {
            get
            {
                // Success needs an ID and no errors. Warnings and info notes don't affect it.
                return !string.IsNullOrEmpty(SapNotificationId) && ErrorMessages.Count == 0;
            }
        }

        /// <summary>
        /// Gets or sets the info messages, grouped by their type id.
        /// </summary>
        public Dictionary<string, List<string>> InfoMessages { get; set; }

        /// <summary>
        /// Gets or sets the warning messages, grouped by their type id.
        /// </summary>
        public Dictionary<string, List<string>> WarnMessages { get; set; }

        /// <summary>
        /// Gets or sets the error messages, grouped by their type id.
        /// </summary>
        public Dictionary<string, List<string>> ErrorMessages { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains messages.
        /// </summary>
        public bool ContainsMessages
        {
            get
            {
                return (InfoMessages.Count > 0 ||
                        WarnMessages.Count > 0 ||
                        ErrorMessages.Count > 0);
            }
        }

        /// <summary>
        /// Adds the log items.
        /// </summary>
        /// <param name="_logItems">The _log items.</param>
        /// <param name="_messageCollection">The _message collection.</param>
        private void AddLogItems(List<NOSC_LogItem> _logItems, Dictionary<string, List<string>> _messageCollection)
        {
            // Notes keep their order within a TypeID, and duplicates are kept. A null TypeID makes
            // the dictionary throw.
            foreach (NOSC_LogItem logItem in _logItems)
            {
                if (!_messageCollection.ContainsKey(logItem.TypeID))
                {
                    _messageCollection[logItem.TypeID] = new List<string>();
                }

                _messageCollection[logItem.TypeID].Add(logItem.Note);
            }
        }


    }
}

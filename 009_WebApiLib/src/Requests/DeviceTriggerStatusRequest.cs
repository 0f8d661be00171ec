using System;
using System.Collections.Generic;

namespace WebApiLib.Requests
{
    public class DeviceTriggerStatusRequest
    {
        /// <summary>
        /// Helps to identify parent user if current user is child account
        /// </summary>
        public string CurrentUserName { get; set; }

        /// <summary>
        /// Current default device trigger set ID
        /// </summary>
        public int MobileDefaultTriggerSetID { get; set; }

        /// <summary>
        /// IDs of all parent and child triggers that are used on device
        /// </summary>
        public List<TriggerVersion> TriggerVersionList { get; set; }
    }

    /// <summary>
    /// One entry per category listing the record versions the device holds, so the server can
    /// return only changed triggers.
    /// </summary>
    public class TriggerVersion
    {
        /// <summary>
        /// Category ID (8,4,347,11468, .....)
        /// </summary>
        public int CategoryID { get; set; }
        /// <summary>
        /// List of triggers by CategoryID
        /// </summary>
        public List<TriggerVersionItem> Versions { get; set; }
    }

    public class TriggerVersionItem
    {
        /// <summary>
        /// Index of trigger in the current category
        /// </summary>
        public int TriggerIndex { get; set; }
        /// <summary>
        /// Version of the item, helps to verify is this record was changed
        /// </summary>
        public int RecordVersion { get; set; }
    }
}

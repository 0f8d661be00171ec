/*
 * Request body carrying a user name and SKU-to-location records, each stamped with an insert time.
 */
using System;
using System.Collections.Generic;

namespace WebApiLib.Requests
{
    public class AddMfLocationRequest
    {
        public string UserName { get; set; }
        /// <summary>
        /// Starts as an empty list, so adding items needs no null check.
        /// </summary>
        public List<MfLocationSettig> List { get; set; } = new List<MfLocationSettig>();
    }

    public class MfLocationSettig
    {
        public string SKU { get; set; }
        public string Location { get; set; }
        public DateTime InsertTime { get; set; }
    }
}

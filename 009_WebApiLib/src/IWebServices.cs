/*
 * Two event-argument types with plain settable properties. One carries hidden mode, Cogs, inbound
 * shipping, country ID and the child-account flag. The other carries only Cogs and inbound
 * shipping.
 */
using System;

using WebApiLib.Requests;
using WebApiLib.Response;

namespace WebApiLib
{
    public class AccountDataUpdateEventArgs : EventArgs
    {
        public bool HiddenMode { get; set; }
        public decimal Cogs { get; set; }
        public decimal InboundShipping { get; set; }
        public int CountryId { get; set; }
        public bool IsChildAccount { get; set; }
    }
    public class DefaultTriggerChangeDetails : EventArgs
    {
        public decimal Cogs { get; set; }
        public decimal InboundShipping { get; set; }
    }
}

/*
 * Holds a portal address, a ticket toggle, five bucket lists, a critical-priority list and four
 * single board or status names. Every array starts as the shared empty array, so a new instance
 * can be enumerated without null checks.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class WebDavPortalSettingsModel
    {
        public string Address { get; set; }

        public bool ShowConnectWiseTickets { get; set; }

        public string[] BucketNew { get; set; } = Array.Empty<string>();

        public string[] BucketInProgress { get; set; } = Array.Empty<string>();

        public string[] BucketScheduled { get; set; } = Array.Empty<string>();

        public string[] BucketWaiting { get; set; } = Array.Empty<string>();

        public string[] BucketClosed { get; set; } = Array.Empty<string>();

        public string[] CriticalPriorities { get; set; } = Array.Empty<string>();

        public string NewTicketBoard { get; set; }

        public string NewTicketStatus { get; set; }

        public string CancelStatus { get; set; }

        public string EscalationStatus { get; set; }
    }
}

/*
 * Describes one server and its grouped services.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualServers
{
    public class VirtualServerInfoEntryUi
    {
        /// <summary>
        /// Creates GroupedServices here; with no setter, the list can be filled but never replaced
        /// or left null.
        /// </summary>
        public VirtualServerInfoEntryUi()
        {
            GroupedServices = new List<GroupedVirtualServicesEntryUi>();
        }

        public int ServerId { get; set; }

        public string ServerName { get; set; }

        public string Comments { get; set; }

        /// <summary>
        /// Stored on its own, not computed from GroupedServices.
        /// </summary>
        public int ServicesNumber { get; set; }

        public int PrimaryGroupId { get; set; }

        public IList<GroupedVirtualServicesEntryUi> GroupedServices { get; }
    }
}

/*
 * IceWarp settings form model: five unvalidated server and limit fields, plus three required
 * string fields, two of which also carry a 0 to 99 range.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class IceWarpSettingsUi
    {
        public int ServerIpAddress { get; set; }
        public bool UseDomainDiskQuota { get; set; }
        public bool UseDomainLimits { get; set; }
        public bool OverrideGlobal { get; set; }
        public bool UseUserLimits { get; set; }

        [LocRequired]
        public string MaxMessageSize { get; set; }

        /// <summary>
        /// The 0 to 99 range is placed on a string, not an int property.
        /// </summary>
        [LocRequired]
        [LocRange(0, 99)]
        public string WarnDomainSize { get; set; }

        [LocRequired]
        [LocRange(0, 99)]
        public string WarnMailboxUsage { get; set; }
    }
}

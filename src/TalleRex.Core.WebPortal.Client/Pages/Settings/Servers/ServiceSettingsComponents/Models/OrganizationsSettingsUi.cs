/*
 * Organizations settings form model: RootOu is required and limited to 1000 characters; the
 * optional ImportOu is limited to 1000 and TempDomain to 100.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class OrganizationsSettingsUi
    {
        [LocRequired]
        [LocStringLength(1000)]
        public string RootOu { get; set; }

        [LocStringLength(1000)]
        public string ImportOu { get; set; }

        [LocStringLength(100)]
        public string TempDomain { get; set; }

        /// <summary>
        /// UserNameFormat is a plain int with no range check.
        /// </summary>
        public int UserNameFormat { get; set; }

        public bool PrivilegedAccessManagementEnabled { get; set; }

        public string PrivilegedAccessManagementDomainName { get; set; }
    }
}

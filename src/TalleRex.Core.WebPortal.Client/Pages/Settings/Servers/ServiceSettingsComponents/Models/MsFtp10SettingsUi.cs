/*
 * Plain holder for MsFtp10 settings: site and group names, storage space options, Active Directory
 * locations and an int SharedIp; nothing here validates them.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MsFtp10SettingsUi
    {
        public string SiteId { get; set; }
        public string FtpGroupName { get; set; }
        /// <summary>
        /// These storage space fields match the ones on the IIS settings model.
        /// </summary>
        public bool UseStorageSpace { get; set; }
        public bool UseStorageSpaceWithUnc { get; set; }
        public int HostedOrganizationServiceId { get; set; }
        public bool BuildUncFilesPath { get; set; }
        public string AdGroupsOu { get; set; }
        public string AdUsersOu { get; set; }
        public string NetbiosName { get; set; }
        public string AdFtpRoot { get; set; }
        public int SharedIp { get; set; }
    }
}

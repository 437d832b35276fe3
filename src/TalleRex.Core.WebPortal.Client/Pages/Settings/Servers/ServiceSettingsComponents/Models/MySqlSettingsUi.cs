/*
 * Plain holder for MySQL server settings: addresses, install folder, root credentials, browse
 * options, port and allowed hosts, none validated here.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MySqlSettingsUi
    {
        public string InternalAddress { get; set; }
        public string ExternalAddress { get; set; }
        public string InstallFolder { get; set; }
        public bool OldPassword { get; set; }
        public string RootLogin { get; set; }
        public string RootPassword { get; set; }
        public string BrowseUrl { get; set; }
        public string BrowseMethod { get; set; }
        public string BrowseParameters { get; set; }
        /// <summary>
        /// Port is a string, so no numeric or range check applies here.
        /// </summary>
        public string Port { get; set; }
        public bool ChkAccessSpecifiedHosts { get; set; }
        public string AllowedHosts { get; set; }
    }
}

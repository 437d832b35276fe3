/*
 * Plain holder for hosted SharePoint settings; RootWebApplicationIpAddress is an int, unlike the
 * string URI and folder settings beside it.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class HostedSharePointSettingsUi
    {
        public string RootWebApplicationUri { get; set; }
        public int RootWebApplicationIpAddress { get; set; }
        public bool LocalHostFile { get; set; }
        public string SharedSslRoot { get; set; }
        public string BackupTempFolder { get; set; }
    }
}

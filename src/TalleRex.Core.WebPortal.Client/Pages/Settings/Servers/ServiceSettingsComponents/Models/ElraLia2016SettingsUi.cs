/*
 * Plain holder for four ElraLia2016 settings, all unvalidated strings; FileServers and
 * ExcludeUsers are held as single strings, not lists.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class ElraLia2016SettingsUi
    {
        public string StoragePoolName { get; set; }
        public string RemoteServer { get; set; }
        public string FileServers { get; set; }
        public string ExcludeUsers { get; set; }
    }
}

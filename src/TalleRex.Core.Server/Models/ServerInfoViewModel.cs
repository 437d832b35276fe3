namespace TalleRex.Core.Server.Models
{
    /// <summary>
    /// What the server's information page shows: its icon and logos, version, name, runtime, address
    /// links (HTML), process bitness and operating system.
    /// </summary>
    public class ServerInfoViewModel
    {
        public string Title { get; set; }
        public string ServerIconPath { get; set; }
        public string LitVersion { get; set; }
        public string LitServerName { get; set; }
        public string LitRuntime { get; set; }
        public string LitUrl { get; set; }
        public string LitAspNetMode { get; set; }
        public string CLRLogoPath { get; set; }
        public string OsLogoPath { get; set; }
        public string LitOS { get; set; }
    }
}

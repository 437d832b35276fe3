using TalleRex.Base.OS;

namespace TalleRex.Base.Upgrade
{
    /// <summary>
    /// Upgrades of an installed TalleRex component. Written so far: the installed version, which a WebDAV portal
    /// instance reports when it registers itself.
    /// </summary>
    public static class UpgradeHelper
    {
        /// <summary>The installed TalleRex version (the file version of the running program), e.g. "2.1.0.0".</summary>
        public static string GetCurrentVersion()
        {
            return Server.Version.ToString();
        }
    }
}

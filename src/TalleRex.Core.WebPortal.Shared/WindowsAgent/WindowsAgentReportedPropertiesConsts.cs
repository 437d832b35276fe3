/*
 * String keys for properties a Windows agent reports: three firewall network statuses, a location
 * and a software installation flag.
 */
namespace TalleRex.Core.WebPortal.Shared.WindowsAgent
{
    public class WindowsAgentReportedPropertiesConsts
    {
        public const string FirewallDomainNetworksStatus = "FirewallDomainNetworksStatus";
        public const string FirewallPrivateNetworksStatus = "FirewallPrivateNetworksStatus";
        public const string FirewallPublicNetworksStatus = "FirewallPublicNetworksStatus";
        public const string Location = "Location";
        /// <summary>
        /// Unlike the other keys, this value differs from its constant name by a DS_ prefix.
        /// </summary>
        public const string SoftwareInstallationStatusFlag = "DS_SoftwareInstallationStatusFlag";
    }
}

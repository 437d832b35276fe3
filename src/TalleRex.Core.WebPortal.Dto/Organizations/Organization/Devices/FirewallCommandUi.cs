/*
 * Firewall commands as disable/enable pairs for domain, public and private networks, so even
 * values disable and odd values enable.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
public enum FirewallCommandUi
{
    DisableDomainNetworks,
    EnableDomainNetworks,
    DisablePublicNetworks,
    EnablePublicNetworks,
    DisablePrivateNetworks,
    EnablePrivateNetworks
}

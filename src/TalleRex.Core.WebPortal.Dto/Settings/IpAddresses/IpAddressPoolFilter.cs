/*
 * IP pool filters numbered from General (1) to VpsManagementNetwork (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
public enum IpAddressPoolFilter
{
    General = 1, WebSites, VpsExternalNetwork, VpsManagementNetwork
}

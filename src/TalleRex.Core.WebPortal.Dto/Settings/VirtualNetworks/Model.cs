/*
 * Defines the shapes for listing, filtering and importing networks. VirtualNetworkImportModel
 * nests ServiceVirtualNetworkSubnetsUi, which holds an array of SubnetVlanUi subnet and VLAN
 * pairs, and VirtualNetworkExtendedUi extends VirtualNetworkUi with package and user data.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks
{
    public class PackageInfoUi
    {
        public int PackageId { get; set; }

        public string PackageName { get; set; }
    }

    public class ServiceVirtualNetworkSubnetsUi
    {
        public string Name { get; set; }

        public SubnetVlanUi[] Subnets { get; set; }

        public int ServiceId { get; set; }
    }

    public class SubnetVlanUi
    {
        public string Subnet { get; set; }

        public int Vlan { get; set; }
    }

    public class UserInfoUi
    {
        public int UserId { get; set; }

        public string UserName { get; set; }
    }

    public class VirtualNetworkAllocationModel
    {
        public int NetworkId { get; set; }
    }

    public class VirtualNetworkExtendedUi : VirtualNetworkUi
    {
        public int? PackageId { get; set; }

        public string UserName { get; set; }
    }

    public class VirtualNetworkImportModel
    {
        public int UserId { get; set; }

        public int PackageId { get; set; }

        public ServiceVirtualNetworkSubnetsUi Subnets { get; set; }
    }

    /// <summary>
    /// PackageId is nullable here, unlike the int PackageId on the virtual machine filters, so null
    /// stays distinct from zero.
    /// </summary>
    public class VirtualNetworksTablePagedFilter : TableSearchPagedFilter
    {
        public int? PackageId { get; set; }
    }

    public class VirtualNetworkUi
    {
        public int Id { get; set; }

        public string Ip { get; set; }

        public string Comment { get; set; }

        public int Vlan { get; set; }

        /// <summary>
        /// Starts true, so a new network reads as editable until a caller clears it.
        /// </summary>
        public bool IsAddressEditable { get; set; } = true;
    }
}

/*
 * Carries the state of the Azure domain services page between server and view: the lists a user
 * picks from, the chosen or newly typed names, the network address ranges, and flags that show or
 * lock each control. It holds no logic of its own. The constants give default names and address
 * ranges for a new virtual network and its two subnets.
 */
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Validators.Attributes;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure
{
    public class AzureDomainServiceModel
    {
        /// <summary>
        /// Prefix marking a placeholder entry in a list.
        /// </summary>
        public const string EmptyItemPrefix = "-EMPTY-";
        /// <summary>
        /// Default name for a new virtual network, paired with the address space below.
        /// </summary>
        public const string DefaultVirtualNetwork = "DomainServicesVNet";
        public const string NetDefaultAddressSpace = "10.0.0.0/16";
        public const string NetDefaultDomainServiceSubnetName = "DomainServices";
        public const string NetDefaultDomainServicesSubnetAddressRange = "10.0.0.0/24";
        public const string NetDefaultWorkloadSubnetAddressRange = "10.0.1.0/24";
        /// <summary>
        /// Name of the second subnet, whose default range is NetDefaultWorkloadSubnetAddressRange
        /// above.
        /// </summary>
        public const string WorkloadSubnetName = "Workloads";

        /// <summary>
        /// The Visible, Enabled and Disabled flags below drive which controls of the domain
        /// services page are shown or locked.
        /// </summary>
        public bool DomainServicePendingVisible { get; set; }
        public bool DomainServiceRemovePendingVisible { get; set; }
        public bool DomainServiceControlsVisible { get; set; }
        public string ResourceGroupName { get; set; }
        /// <summary>
        /// A New field holds a name the user typed when creating the item rather than picking an
        /// existing one.
        /// </summary>
        public string ResourceGroupNameNew { get; set; }
        /// <summary>
        /// The resource group source is an array, while the location and managed domain sources are
        /// lists.
        /// </summary>
        public ListItem[] ResourceGroupDataSource { get; set; }
        public List<ListItem> AzureLocationDataSource { get; set; }
        public string AzureLocation { get; set; }
        public List<ListItem> ManagedDomainDataSource { get; set; }
        public string ManagedDomain { get; set; }
        public bool AzureLocationEnabled { get; set; }
        public bool ManagedDomainEnabled { get; set; }
        public bool CreateDomainServiceVisible { get; set; }
        public bool RemoveDomainServiceVisible { get; set; }
        public bool RemoveVirtualNetworkAndResourceGroupVisible { get; set; }
        public bool ResourceGroupEnabled { get; set; }
        public bool VirtualNetworkPanelVisible { get; set; }
        public bool VirtualNetworkVisible { get; set; }
        public string VirtualNetwork { get; set; }
        /// <summary>
        /// Disabled flags read the opposite way to the Enabled flags: true locks the control.
        /// </summary>
        public bool VirtualNetworkDisabled { get; set; }
        public string VirtualNetworkAddressSpace { get; set; }
        /// <summary>
        /// Each address field comes as a trio of value, placeholder text and Disabled flag.
        /// </summary>
        public string VirtualNetworkAddressSpacePlaceholder { get; set; }
        public string SubnetNameNew { get; set; }
        public string DomainServiceSubnetAddressRange { get; set; }
        public string DomainServiceSubnetAddressRangePlaceholder { get; set; }
        public string WorkloadSubnetAddressRange { get; set; }
        public string WorkloadSubnetAddressRangePlaceholder { get; set; }
        public bool VirtualNetworkAddressSpaceDisabled { get; set; }
        public bool DomainServiceSubnetAddressRangeDisabled { get; set; }
        public bool WorkloadSubnetAddressRangeDisabled { get; set; }
        public bool DomainServicesSubnetNameVisible { get; set; }
        /// <summary>
        /// Existing virtual networks the user can choose from.
        /// </summary>
        public AzureVirtualNetworkUi[] VirtualNetworks { get; set; }
        public string VirtualNetworkNameNew { get; set; }
        public bool VirtualNetworkNameVisible { get; set; }
        public string Subnet { get; set; }
        /// <summary>
        /// Holds the user's choice, kept apart from RemoveVirtualNetworkAndResourceGroupVisible,
        /// which only decides whether the option is shown.
        /// </summary>
        public bool RemoveVirtualNetworkAndResourceGroup { get; set; }
    }
}

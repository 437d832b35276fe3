/*
 * Describes a virtual network and its subnets, where each subnet has a name and an address range.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure
{
    public class AzureVirtualNetworkUi
    {
        /// <summary>
        /// The constructor sets Subnets to an empty array, so a new instance can be enumerated
        /// without a null check.
        /// </summary>
        public AzureVirtualNetworkUi()
        {
            this.Subnets = Array.Empty<AzureSubnetUi>();
        }

        public string LocationName { get; set; }
        public string Name { get; set; }
        public string AddressRange { get; set; }
        public AzureSubnetUi[] Subnets { get; set; }
    }

    public class AzureSubnetUi
    {
        public string Name { get; set; }
        public string AddressRange { get; set; }
    }
}

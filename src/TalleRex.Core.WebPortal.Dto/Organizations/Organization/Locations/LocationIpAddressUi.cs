/*
 * Edit model for one location IP address, holding its own id, package address and location ids, a
 * required IP address and optional NAT, gateway, mask and comment text.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations
{
    public class LocationIpAddressUi
    {
        public int Id { get; set; }
        public int PackageAddressId { get; set; }
        public int LocationId { get; set; }

        /// <summary>
        /// Only IpAddress carries the LocRequired validation attribute; the other strings may be
        /// left empty.
        /// </summary>
        [LocRequired]
        public string IpAddress { get; set; }
        public string NatAddress { get; set; }
        public string GatewayAddress { get; set; }
        public string SubnetMask { get; set; }
        public string Comments { get; set; }
    }
}

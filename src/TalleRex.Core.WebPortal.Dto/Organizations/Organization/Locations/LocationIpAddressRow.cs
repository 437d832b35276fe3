/*
 * Flat row for a location IP address table, pairing two address ids with network fields, comments
 * and location text.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations
{
    public class LocationIpAddressRow
    {
        public int AddressId { get; set; }
        public int PackageAddressId { get; set; }
        public string ExternalIp { get; set; }
        public string InternalIp { get; set; }
        public string DefaultGateway { get; set; }
        public string SubnetMask { get; set; }
        public string Comments { get; set; }
        public string LocationName { get; set; }
        public string LocationFullText { get; set; }
    }
}

/*
 * Request and display models for a location's IP addresses: adding addresses from a start and end
 * value, allocating by IP text, deallocating by package address id, showing device info, filtering
 * the paged table and listing allocation choices. All three request models name their target by
 * package id and organization item id, and the add and allocate models also carry a location id.
 * Collection properties start as empty collections, so callers can enumerate them without null
 * checks unless something later assigns null.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations
{
    public class LocationAddIpAddressModel
    {
        public int PackageId { get; set; }
        public int OrgItemId { get; set; }
        public int LocationId { get; set; }

        /// <summary>
        /// Only the start address carries LocRequired; EndIpAddress and the other strings have no
        /// such attribute.
        /// </summary>
        [LocRequired]
        public string StartIpAddress { get; set; }
        public string EndIpAddress { get; set; }
        public string NatAddress { get; set; }
        public string GatewayAddress { get; set; }
        public string SubnetMask { get; set; }
        public string Comments { get; set; }
    }

    public class LocationAllocateIpAddressModel
    {
        public int PackageId { get; set; }
        public int OrgItemId { get; set; }
        public int LocationId { get; set; }
        /// <summary>
        /// Starts as the shared Array.Empty instance rather than null, so an unfilled request
        /// enumerates zero addresses.
        /// </summary>
        public string[] IpAddresses { get; set; } = System.Array.Empty<string>();
    }

    public class LocationDeallocateIpAddressModel
    {
        public int PackageId { get; set; }
        public int OrgItemId { get; set; }
        /// <summary>
        /// Gets a new empty list per instance; this request is keyed by package address ids, not by
        /// IP text as the allocate model is.
        /// </summary>
        public List<int> PackageAddressIds { get; set; } = new List<int>();
    }

    public class LocationsIPAddressesDeviceInfoUi
    {
        public int CommentId { get; set; }
        public string ExternalIp { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// LastSeen is text here, unlike the DateTime? used in UnallocatedIPAddressCommentUi, so it
        /// holds whatever string the filler supplies.
        /// </summary>
        public string LastSeen { get; set; }
        public string AssociatedDevices { get; set; }
    }

    /// <summary>
    /// Adds organization item, package and location keys to whatever TableSearchPagedFilter already
    /// provides.
    /// </summary>
    public class LocationIpAddressTablePagedFilter : TableSearchPagedFilter
    {
        public int OrgItemId { get; set; }
        public int Id { get; set; }
        public int PackageId { get; set; }
        public int LocationId { get; set; }
    }

    public class LocationIpAddressAllocationUi
    {
        public IpAddressDdlTypeUi Type { get; set; }
        public string ExternalIp { get; set; } = string.Empty;
        /// <summary>
        /// AddressId is a string here rather than an int as in the other models, and like
        /// ExternalIp it defaults to empty instead of null.
        /// </summary>
        public string AddressId { get; set; } = string.Empty;
    }
}

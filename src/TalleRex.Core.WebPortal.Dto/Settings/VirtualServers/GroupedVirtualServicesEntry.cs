/*
 * A server group with its distribution settings and its services. Each service carries its server
 * and a selection flag.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;

public class GroupedVirtualServicesEntryUi
{
    public GroupedVirtualServicesEntryUi()
    {
        Services = new List<GroupVirtualServiceEntryUi>();
    }

    public int GroupId { get; set; }

    public string GroupName { get; set; }

    public bool BindDistributionToPrimary { get; set; }

    public bool IsClusterGroup { get; set; }

    /// <summary>
    /// Nullable, so a group may have no distribution type set.
    /// </summary>
    public DistributionType? DistributionType { get; set; }

    /// <summary>
    /// A get-only list created in the constructor, so it is never null and is filled by adding
    /// items.
    /// </summary>
    public IList<GroupVirtualServiceEntryUi> Services { get; }
    /// <summary>
    /// Items is a separate string, not derived from Services in this type.
    /// </summary>
    public string Items { get; set; }
}

public class GroupVirtualServiceEntryUi
{
    public string ServiceName { get; set; }

    public string ServerName { get; set; }

    public int ServiceId { get; set; }

    public int ServerId { get; set; }

    public bool Selected { get; set; }
}

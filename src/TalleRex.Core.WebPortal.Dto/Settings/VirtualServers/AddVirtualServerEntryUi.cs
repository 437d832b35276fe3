/*
 * Input for adding a server. ServerName is marked required by LocRequired; the comments, group,
 * URL, password and virtual flag are optional.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;

public class AddVirtualServerEntryUi
{
    [LocRequired]
    public string ServerName { get; set; }

    public string Comments { get; set; }
    public int PrimaryGroupId { get; set; }
    public string ServerUrl { get; set; }
    public string Password { get; set; }
    public bool VirtualServer { get; set; }
}

using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;

/// <summary>
/// The form for a new virtual server.
/// </summary>
public class AddVirtualServerEntryUi
{
    /// <summary>
    /// Checked by LocRequired, so a blank name fails validation.
    /// </summary>
    [LocRequired]
    public string ServerName { get; set; }

    public string Comments { get; set; }
}

using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

/// <summary>
/// Input for adding a service; the name and provider are required.
/// </summary>
public class AddServiceEntryUi
{
    [LocRequired]
    public string ServiceName { get; set; }

    public int ServerId { get; set; }

    [LocRequired]
    public int ProviderId { get; set; }
}

/*
 * Carries input for adding a service: server and provider ids, naming fields, a quota value and
 * three sharing strings, with ServiceName and ProviderId carrying the project's required-field
 * attribute.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class AddServiceEntryUi
{
    [LocRequired]
    public string ServiceName { get; set; }

    public int ServerId { get; set; }

    [LocRequired]
    public int ProviderId { get; set; }
    public string SharingSharePoint { get; set; }
    public string SharingMailFilter { get; set; }
    public string SharingMsProjectServer { get; set; }
    public string GroupName { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public int ServiceQuotaValue { get; set; }
}

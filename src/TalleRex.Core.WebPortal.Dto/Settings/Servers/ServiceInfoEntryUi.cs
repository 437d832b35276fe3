/*
 * Holds a service's details: its own, server, provider and cluster ids, a required ServiceName,
 * comments, a quota value, server, group, display and provider names, a resource group and the
 * provider's editor control name.
 */
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ServiceInfoEntryUi
{
    public int ServiceId { get; set; }

    public int ServerId { get; set; }

    public int ProviderId { get; set; }

    [LocRequired]
    public string ServiceName { get; set; }

    public string Comments { get; set; }

    public int ServiceQuotaValue { get; set; }

    public int ClusterId { get; set; }

    public string ServerName { get; set; }

    public string GroupName { get; set; }

    public ResourceGroupsUi ResourceGroup { get; set; }

    public string DisplayName { get; set; }

    public string ProviderName { get; set; }

    public string ProviderEditorControl { get; set; }
}

using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A Defender for Office 365 Safe Links policy (Get-/New-/Set-SafeLinksPolicy); Description is the AdminDisplayName.
/// </summary>
public class ExchangeOnlineSafeLinksPolicy
{
    public Guid Id { get; set; }
    public string Identity { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string CustomNotificationText { get; set; }
    public bool UseTranslatedNotificationText { get; set; }
    public bool DeliverMessageAfterScan { get; set; }
    public bool DisableUrlRewrite { get; set; }
    public bool EnableForInternalSenders { get; set; }
    public bool EnableOrganizationBranding { get; set; }
    public bool EnableSafeLinksForEmail { get; set; }
    public bool EnableSafeLinksForOffice { get; set; }
    public bool EnableSafeLinksForTeams { get; set; }
    public bool ScanUrls { get; set; }
    public bool TrackClicks { get; set; }
    public bool AllowClickThrough { get; set; }
    public string[] DoNotRewriteUrls { get; set; }
}

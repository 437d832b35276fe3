/*
 * Show flags for each section of the account widget, such as subscriptions, hosting spaces, peers,
 * tasks, email routes, the audit log and domains. Each flag defaults to false.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public class AccountSettingsUi
{
    public bool ShowSubscriptions { get; set; }
    public bool ShowHostingSpaces { get; set; }
    public bool ShowSpaceStatistics { get; set; }
    public bool ShowSpaceAddons { get; set; }
    public bool ShowPeers { get; set; }
    public bool ShowPeerRoles { get; set; }
    public bool ShowPeerInvitations { get; set; }
    public bool ShowScheduledTasks { get; set; }
    public bool ShowRunningTasks { get; set; }
    public bool ShowEmailRoutes { get; set; }
    public bool ShowAuditLog { get; set; }
    public bool ShowTelrivan { get; set; }
    public bool ShowDomains { get; set; }
}

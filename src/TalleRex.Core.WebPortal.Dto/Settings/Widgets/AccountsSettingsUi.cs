/*
 * Show flags for the accounts widget: the total count, counts by status and by role, and options
 * by type. Each flag defaults to false.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public class AccountsSettingsUi
{
    public bool ShowNumberOfAccounts { get; set; }
    public bool ShowActiveStatus { get; set; }
    public bool ShowSuspendedStatus { get; set; }
    public bool ShowCancelledStatus { get; set; }
    public bool ShowCustomerRole { get; set; }
    public bool ShowResellerRole { get; set; }
    public bool ShowOptionsByType { get; set; }
}

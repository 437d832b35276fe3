namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;

/// <summary>
/// The tabs of the disclaimer editor.
/// </summary>
public enum EditTabs
{
    General,
    Users,
    Disclaimers,
}

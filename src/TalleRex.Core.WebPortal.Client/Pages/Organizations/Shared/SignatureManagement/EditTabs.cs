namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

/// <summary>
/// The tabs of the signature editor.
/// </summary>
public enum EditTabs
{
    General,
    Users,
}

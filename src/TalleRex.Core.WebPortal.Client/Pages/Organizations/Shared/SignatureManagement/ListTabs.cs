namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

/// <summary>
/// The signature management page's two tabs: the signatures and the signature groups. Its name is
/// also the page's context query value that the group editor returns to (EditSignatureGroup).
/// </summary>
public enum ListTabs
{
    Signatures,
    Groups
}

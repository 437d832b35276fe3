namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

/// <summary>
/// Written from its callers (055 mailbox Signatures tab, 065 SignaturesList): the label of a
/// signature's Type column; a signature with an AccountId is Personal, one without is Organization.
/// </summary>
public enum SignatureType
{
    Personal,
    Organization,
}

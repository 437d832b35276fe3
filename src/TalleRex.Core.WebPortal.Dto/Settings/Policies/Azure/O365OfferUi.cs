namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

/// <summary>
/// An Office 365 offer as the license pages show it: its id and names. Written from its callers.
/// </summary>
public class O365OfferUi
{
    public string OfferId { get; set; }
    public string DisplayName { get; set; }
    public string? DisplayNameExtraSuffix { get; set; }
}

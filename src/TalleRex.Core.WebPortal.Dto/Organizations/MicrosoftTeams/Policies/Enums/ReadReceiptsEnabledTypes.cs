namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -ReadReceiptsEnabledType (Set-CsTeamsMessagingPolicy); UserOverrideForReceivingReadReceipts is the messaging policy editor's fallback, which it names.
/// </summary>
public enum ReadReceiptsEnabledTypes
{
    UserPreference,
    Everyone,
    None,
    UserOverrideForReceivingReadReceipts,
}

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -GiphyRatingType (Set-CsTeamsMessagingPolicy); Unrated is the messaging policy editor's fallback, which it names.
/// </summary>
public enum GiphyRatingTypes
{
    Strict,
    Moderate,
    NoRestriction,
    Unrated,
}

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -AllowVoicemail (Set-CsTeamsCallingPolicy); the calling policy editor falls back to UserOverride.
/// </summary>
public enum AllowVoicemails
{
    AlwaysEnabled,
    AlwaysDisabled,
    UserOverride,
}

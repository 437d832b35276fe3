namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// The values that the provider passes as the policy cmdlet's -BusyOnBusyEnabledType (Set-CsTeamsCallingPolicy); the calling policy editor falls back to Enabled.
/// </summary>
public enum BusyTypes
{
    Enabled,
    Disabled,
    Unanswered,
    UserOverride,
}

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Calling I D Substitute setting.
/// </summary>
public enum CallingIDSubstituteType
{
    Service,
    PublicAnonymous,
    // Teams' own values, which the provider sets (New-/Set-CsCallingLineIdentity) and reads back.
    Anonymous,
    Resource,
}

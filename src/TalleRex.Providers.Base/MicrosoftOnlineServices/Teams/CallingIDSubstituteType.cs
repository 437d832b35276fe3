namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Calling I D Substitute setting.
/// </summary>
public enum CallingIDSubstituteType
{
    Service,
    PublicAnonymous,
}

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Audio Message Enabled setting.
/// </summary>
public enum AudioMessageEnabledTypeEnum
{
    UserOverride,
}

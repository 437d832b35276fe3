namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Channels In Chat List Enabled setting.
/// </summary>
public enum ChannelsInChatListEnabledTypeEnum
{
    Disabled,
}

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Messaging policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class MessagingPolicy : TeamsPolicyBase
{
    public bool AllowUrlPreviews { get; set; }
    public bool AllowOwnerDeleteMessage { get; set; }
    public bool AllowUserEditMessage { get; set; }
    public bool AllowUserDeleteMessage { get; set; }
    public bool AllowUserChat { get; set; }
    public bool AllowGiphy { get; set; }
    public string GiphyRatingType { get; set; }
    public bool AllowMemes { get; set; }
    public bool AllowStickers { get; set; }
    public bool AllowUserTranslation { get; set; }
    public bool AllowImmersiveReader { get; set; }
    public bool AllowRemoveUser { get; set; }
    public bool AllowPriorityMessages { get; set; }
    public bool AllowSmartReply { get; set; }
    public string ReadReceiptsEnabledType { get; set; }
    public AudioMessageEnabledTypeEnum AudioMessageEnabledType { get; set; }
    public ChannelsInChatListEnabledTypeEnum ChannelsInChatListEnabledType { get; set; }
}

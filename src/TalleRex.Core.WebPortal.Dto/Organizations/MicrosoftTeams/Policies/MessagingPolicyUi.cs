/*
 * Messaging policy for Teams. Most settings are flags. Giphy rating and read receipts are text,
 * and the audio message and channels-in-chat settings are nullable enums.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class MessagingPolicyUi : TeamsPolicyBase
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
        /// <summary>
        /// Both enums are nullable and have no default, so they stay null until set.
        /// </summary>
        public AudioMessageEnabledTypeUi? AudioMessageEnabledType { get; set; }
        public ChannelsInChatListEnabledTypeUi? ChannelsInChatListEnabledType { get; set; }
    }
}

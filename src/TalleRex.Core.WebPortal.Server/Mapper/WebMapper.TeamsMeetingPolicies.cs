using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.TeamsUserUi? ToTeamsUserUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUser? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.TeamsUserUi
            {
                Id = source.Id,
                AccountId = source.AccountId,
                CreatedDate = source.CreatedDate,
                ModifiedDate = source.ModifiedDate,
                SipAddress = source.SipAddress,
                UserPrincipalName = source.UserPrincipalName,
                DisplayName = source.DisplayName,
                LineUri = source.LineUri,
                ObjectId = source.ObjectId,
                Identity = source.Identity,
                CallingLineIdentity = source.CallingLineIdentity,
                TeamsCallingPolicy = source.TeamsCallingPolicy,
                TeamsCallParkPolicy = source.TeamsCallParkPolicy,
                TeamsChannelsPolicy = source.TeamsChannelsPolicy,
                TeamsMeetingBroadcastPolicy = source.TeamsMeetingBroadcastPolicy,
                TeamsMeetingPolicy = source.TeamsMeetingPolicy,
                TeamsMessagingPolicy = source.TeamsMessagingPolicy,
                TeamsUpdateManagementPolicy = source.TeamsUpdateManagementPolicy,
                TeamsEmergencyCallingPolicy = source.TeamsEmergencyCallingPolicy,
                TenantDialPlan = source.TenantDialPlan,
                OnlineVoiceRoutingPolicy = source.OnlineVoiceRoutingPolicy,
                TeamsEmergencyCallRoutingPolicy = source.TeamsEmergencyCallRoutingPolicy,
                TeamsUserPlanId = source.TeamsUserPlanId,
                TeamsUserPlan = ToTeamsUserPlanUi(source.TeamsUserPlan),
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.TeamsUserPlanUi? ToTeamsUserPlanUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.TeamsUserPlanUi
            {
                Id = source.Id,
                ItemId = source.ItemId,
                CustomerId = source.CustomerId,
                PlanName = StringAsIs(source.PlanName),
                PlanType = ToTeamsUserPlanTypeUi(source.PlanType),
                IsDefault = source.IsDefault,
                MeetingPolicy = AsAutoMapper302(source.MeetingPolicy),
                MessagingPolicy = AsAutoMapper303(source.MessagingPolicy),
                MeetingBroadcastPolicy = AsAutoMapper301(source.MeetingBroadcastPolicy),
                CallParkPolicy = AsAutoMapper296(source.CallParkPolicy),
                CallingPolicy = AsAutoMapper295(source.CallingPolicy),
                CallerIdPolicy = AsAutoMapper294(source.CallerIdPolicy),
                ChannelsPolicy = AsAutoMapper297(source.ChannelsPolicy),
                UpdateManagementPolicy = AsAutoMapper305(source.UpdateManagementPolicy),
                EmergencyCallingPolicy = AsAutoMapper299(source.EmergencyCallingPolicy),
                DialPlan = AsAutoMapper298(source.DialPlan),
                OnlineVoiceRoutingPolicy = AsAutoMapper304(source.OnlineVoiceRoutingPolicy),
                EmergencyCallRoutingPolicy = AsAutoMapper300(source.EmergencyCallRoutingPolicy),
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan? ToTeamsUserPlan(global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.TeamsUserPlanUi? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan
            {
                Id = source.Id,
                ItemId = source.ItemId,
                CustomerId = source.CustomerId,
                PlanName = source.PlanName,
                PlanType = ToTeamsUserPlanType(source.PlanType),
                IsDefault = source.IsDefault,
                MeetingPolicy = ToMeetingPolicy(source.MeetingPolicy),
                MessagingPolicy = ToMessagingPolicy(source.MessagingPolicy),
                MeetingBroadcastPolicy = ToMeetingBroadcastPolicy(source.MeetingBroadcastPolicy),
                CallParkPolicy = ToCallParkPolicy(source.CallParkPolicy),
                CallingPolicy = ToCallingPolicy(source.CallingPolicy),
                CallerIdPolicy = ToCallerIdPolicy(source.CallerIdPolicy),
                ChannelsPolicy = ToChannelsPolicy(source.ChannelsPolicy),
                UpdateManagementPolicy = ToUpdateManagementPolicy(source.UpdateManagementPolicy),
                EmergencyCallingPolicy = ToEmergencyCallingPolicy(source.EmergencyCallingPolicy),
                DialPlan = ToDialPlan(source.DialPlan),
                OnlineVoiceRoutingPolicy = ToOnlineVoiceRoutingPolicy(source.OnlineVoiceRoutingPolicy),
                EmergencyCallRoutingPolicy = ToEmergencyCallRoutingPolicy(source.EmergencyCallRoutingPolicy),
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingPolicyUi? ToMeetingPolicyUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingPolicy? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingPolicyUi
            {
                AllowMeetNow = source.AllowMeetNow,
                AllowOutlookAddIn = source.AllowOutlookAddIn,
                AllowChannelMeetingScheduling = source.AllowChannelMeetingScheduling,
                AllowPrivateMeetingScheduling = source.AllowPrivateMeetingScheduling,
                AllowTranscription = source.AllowTranscription,
                AllowCloudRecording = source.AllowCloudRecording,
                IPAudioMode = source.IPAudioMode,
                IPVideoMode = source.IPVideoMode,
                AllowIPVideo = source.AllowIPVideo,
                AllowNdiStreaming = source.AllowNDIStreaming,
                MediaBitRateKb = source.MediaBitRateKb,
                ScreenSharingMode = source.ScreenSharingMode,
                AllowParticipantGiveRequestControl = source.AllowParticipantGiveRequestControl,
                AllowExternalParticipantGiveRequestControl = source.AllowExternalParticipantGiveRequestControl,
                AllowPowerPointSharing = source.AllowPowerPointSharing,
                AllowWhiteboard = source.AllowWhiteboard,
                AllowSharedNotes = source.AllowSharedNotes,
                AllowAnonymousUsersToStartMeeting = source.AllowAnonymousUsersToStartMeeting,
                DesignatedPresenterRoleMode = source.DesignatedPresenterRoleMode,
                AllowPSTNUsersToBypassLobby = source.AllowPSTNUsersToBypassLobby,
                AllowPrivateMeetNow = source.AllowPrivateMeetNow,
                AutoAdmittedUsers = source.AutoAdmittedUsers,
                LiveCaptionsEnabledType = source.LiveCaptionsEnabledType,
                MeetingChatEnabledType = source.MeetingChatEnabledType,
                Id = source.Id,
                TeamsUserPlanId = source.TeamsUserPlanId,
                TeamsUserPlan = ToTeamsUserPlanUi(source.TeamsUserPlan),
                UseDefault = source.UseDefault,
                OriginName = source.OriginName,
                CanBeDefinedOnlyInsideOrg = source.CanBeDefinedOnlyInsideOrg,
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingPolicy? ToMeetingPolicy(global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingPolicyUi? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingPolicy
            {
                AllowMeetNow = source.AllowMeetNow,
                AllowOutlookAddIn = source.AllowOutlookAddIn,
                AllowChannelMeetingScheduling = source.AllowChannelMeetingScheduling,
                AllowPrivateMeetingScheduling = source.AllowPrivateMeetingScheduling,
                AllowTranscription = source.AllowTranscription,
                AllowCloudRecording = source.AllowCloudRecording,
                IPAudioMode = source.IPAudioMode,
                IPVideoMode = source.IPVideoMode,
                AllowIPVideo = source.AllowIPVideo,
                AllowNDIStreaming = source.AllowNdiStreaming,
                MediaBitRateKb = source.MediaBitRateKb,
                ScreenSharingMode = source.ScreenSharingMode,
                AllowParticipantGiveRequestControl = source.AllowParticipantGiveRequestControl,
                AllowExternalParticipantGiveRequestControl = source.AllowExternalParticipantGiveRequestControl,
                AllowPowerPointSharing = source.AllowPowerPointSharing,
                AllowWhiteboard = source.AllowWhiteboard,
                AllowSharedNotes = source.AllowSharedNotes,
                AllowAnonymousUsersToStartMeeting = source.AllowAnonymousUsersToStartMeeting,
                DesignatedPresenterRoleMode = source.DesignatedPresenterRoleMode,
                AutoAdmittedUsers = source.AutoAdmittedUsers,
                AllowPSTNUsersToBypassLobby = source.AllowPSTNUsersToBypassLobby,
                AllowPrivateMeetNow = source.AllowPrivateMeetNow,
                LiveCaptionsEnabledType = source.LiveCaptionsEnabledType,
                MeetingChatEnabledType = source.MeetingChatEnabledType,
                Id = source.Id,
                TeamsUserPlanId = source.TeamsUserPlanId,
                UseDefault = source.UseDefault,
                OriginName = source.OriginName,
                CanBeDefinedOnlyInsideOrg = source.CanBeDefinedOnlyInsideOrg,
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MessagingPolicyUi? ToMessagingPolicyUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MessagingPolicy? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MessagingPolicyUi
            {
                AllowUrlPreviews = source.AllowUrlPreviews,
                AllowOwnerDeleteMessage = source.AllowOwnerDeleteMessage,
                AllowUserEditMessage = source.AllowUserEditMessage,
                AllowUserDeleteMessage = source.AllowUserDeleteMessage,
                AllowUserChat = source.AllowUserChat,
                AllowGiphy = source.AllowGiphy,
                GiphyRatingType = source.GiphyRatingType,
                AllowMemes = source.AllowMemes,
                AllowStickers = source.AllowStickers,
                AllowUserTranslation = source.AllowUserTranslation,
                AllowImmersiveReader = source.AllowImmersiveReader,
                AllowRemoveUser = source.AllowRemoveUser,
                AllowPriorityMessages = source.AllowPriorityMessages,
                AllowSmartReply = source.AllowSmartReply,
                ReadReceiptsEnabledType = source.ReadReceiptsEnabledType,
                AudioMessageEnabledType = ToAudioMessageEnabledTypeUi(source.AudioMessageEnabledType),
                ChannelsInChatListEnabledType = ToChannelsInChatListEnabledTypeUi(source.ChannelsInChatListEnabledType),
                Id = source.Id,
                TeamsUserPlanId = source.TeamsUserPlanId,
                TeamsUserPlan = ToTeamsUserPlanUi(source.TeamsUserPlan),
                UseDefault = source.UseDefault,
                OriginName = source.OriginName,
                CanBeDefinedOnlyInsideOrg = source.CanBeDefinedOnlyInsideOrg,
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MessagingPolicy? ToMessagingPolicy(global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MessagingPolicyUi? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MessagingPolicy
            {
                AllowUrlPreviews = source.AllowUrlPreviews,
                AllowOwnerDeleteMessage = source.AllowOwnerDeleteMessage,
                AllowUserEditMessage = source.AllowUserEditMessage,
                AllowUserDeleteMessage = source.AllowUserDeleteMessage,
                AllowUserChat = source.AllowUserChat,
                AllowGiphy = source.AllowGiphy,
                GiphyRatingType = source.GiphyRatingType,
                AllowMemes = source.AllowMemes,
                AllowStickers = source.AllowStickers,
                AllowUserTranslation = source.AllowUserTranslation,
                AllowImmersiveReader = source.AllowImmersiveReader,
                AllowRemoveUser = source.AllowRemoveUser,
                AllowPriorityMessages = source.AllowPriorityMessages,
                AllowSmartReply = source.AllowSmartReply,
                ReadReceiptsEnabledType = source.ReadReceiptsEnabledType,
                AudioMessageEnabledType = AsAutoMapper54(source.AudioMessageEnabledType),
                ChannelsInChatListEnabledType = AsAutoMapper56(source.ChannelsInChatListEnabledType),
                Id = source.Id,
                TeamsUserPlanId = source.TeamsUserPlanId,
                UseDefault = source.UseDefault,
                OriginName = source.OriginName,
                CanBeDefinedOnlyInsideOrg = source.CanBeDefinedOnlyInsideOrg,
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingBroadcastPolicyUi? ToMeetingBroadcastPolicyUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingBroadcastPolicy? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingBroadcastPolicyUi
            {
                AllowBroadcastScheduling = source.AllowBroadcastScheduling,
                AllowBroadcastTranscription = source.AllowBroadcastTranscription,
                BroadcastAttendeeVisibilityMode = source.BroadcastAttendeeVisibilityMode,
                BroadcastRecordingMode = source.BroadcastRecordingMode,
                Id = source.Id,
                TeamsUserPlanId = source.TeamsUserPlanId,
                TeamsUserPlan = ToTeamsUserPlanUi(source.TeamsUserPlan),
                UseDefault = source.UseDefault,
                OriginName = source.OriginName,
                CanBeDefinedOnlyInsideOrg = source.CanBeDefinedOnlyInsideOrg,
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingBroadcastPolicy? ToMeetingBroadcastPolicy(global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingBroadcastPolicyUi? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingBroadcastPolicy
            {
                AllowBroadcastScheduling = source.AllowBroadcastScheduling,
                AllowBroadcastTranscription = source.AllowBroadcastTranscription,
                BroadcastAttendeeVisibilityMode = source.BroadcastAttendeeVisibilityMode,
                BroadcastRecordingMode = source.BroadcastRecordingMode,
                Id = source.Id,
                TeamsUserPlanId = source.TeamsUserPlanId,
                UseDefault = source.UseDefault,
                OriginName = source.OriginName,
                CanBeDefinedOnlyInsideOrg = source.CanBeDefinedOnlyInsideOrg,
            };
        }
        
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallParkPolicyUi? ToCallParkPolicyUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.CallParkPolicy? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallParkPolicyUi
            {
                AllowCallPark = source.AllowCallPark,
                Id = source.Id,
                TeamsUserPlanId = source.TeamsUserPlanId,
                TeamsUserPlan = ToTeamsUserPlanUi(source.TeamsUserPlan),
                UseDefault = source.UseDefault,
                OriginName = source.OriginName,
                CanBeDefinedOnlyInsideOrg = source.CanBeDefinedOnlyInsideOrg,
            };
        }
    }
}

/*
 * One Teams user as shown in the portal. It holds identity and address values, then the assigned
 * policies by name, one text field each. It also links to the user's plan by id and by object, so
 * the policy names here are separate text, not references to the plan's policy objects.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams
{
    public sealed class TeamsUserUi
    {
        public int Id { get; set; }
        public int AccountId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string SipAddress { get; set; }
        public string UserPrincipalName { get; set; }
        public string DisplayName { get; set; }
        public string LineUri { get; set; }
        public Guid ObjectId { get; set; }
        public string Identity { get; set; }
        public string CallingLineIdentity { get; set; }
        /// <summary>
        /// The policy fields below hold names only; the plan's policy settings are reached through
        /// TeamsUserPlan.
        /// </summary>
        public string TeamsCallingPolicy { get; set; }
        public string TeamsCallParkPolicy { get; set; }
        public string TeamsChannelsPolicy { get; set; }
        public string TeamsMeetingBroadcastPolicy { get; set; }
        public string TeamsMeetingPolicy { get; set; }
        public string TeamsMessagingPolicy { get; set; }
        public string TeamsUpdateManagementPolicy { get; set; }
        public string TeamsEmergencyCallingPolicy { get; set; }
        public string TenantDialPlan { get; set; }
        public string OnlineVoiceRoutingPolicy { get; set; }
        public string TeamsEmergencyCallRoutingPolicy { get; set; }
        /// <summary>
        /// TeamsUserPlan may be null even when this id is set, since nothing here fills it.
        /// </summary>
        public int TeamsUserPlanId { get; set; }
        public TeamsUserPlanUi TeamsUserPlan { get; set; }
    }
}

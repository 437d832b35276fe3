/*
 * Renders one policy editor component for each policy property on Model that is not null, in a
 * fixed order from meeting policy to online voice routing policy. Each editor receives its own
 * policy object, the shared Disabled flag and an OnChange callback bound to a handler here. The
 * emergency calling editor alone also receives OrgItemId. When an editor reports a change, the
 * matching handler stores the new object in that property of Model and then raises this
 * component's OnChange with the whole Model. The parent therefore always receives the complete
 * plan rather than a single policy, and the handlers change Model in place instead of building a
 * new plan object.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies
{
    /// <summary>
    /// All rendering happens in BuildRenderTree below. The private handlers are reached only
    /// through the callbacks it creates for each editor.
    /// </summary>
    public class MicrosoftPolicies : ComponentBase
    {
        /// <summary>
        /// Holds the plan whose policies are edited, and the parent must set it. The null-forgiving
        /// default only silences the compiler: BuildRenderTree reads its properties on every
        /// render, so a missing Model throws NullReferenceException. A null policy property hides
        /// that editor.
        /// </summary>
        [Parameter]
        public TeamsUserPlanUi Model { get; set; } = null!;

        /// <summary>
        /// Raised after any editor change, always with the same Model instance that now holds the
        /// edited policy. If the parent binds nothing, InvokeAsync completes without effect and the
        /// edit is kept only in Model.
        /// </summary>
        [Parameter]
        public EventCallback<TeamsUserPlanUi> OnChange { get; set; }

        /// <summary>
        /// Forwarded only to the emergency calling editor; no other editor receives it. It stays 0
        /// when the parent does not set it.
        /// </summary>
        [Parameter]
        public int OrgItemId { get; set; } = 0;

        /// <summary>
        /// Passed unchanged to every rendered editor. This component does not read it for its own
        /// logic.
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Every On...Changed handler follows the same two steps: assign first, then notify, so the
        /// parent's callback sees the updated value. Reversing them would hand the parent a plan
        /// that still holds the previous policy object.
        /// </summary>
        private async Task OnMeetingPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.MeetingPolicyUi model)
        {
            Model.MeetingPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnMessagingPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.MessagingPolicyUi model)
        {
            Model.MessagingPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnMeetingBroadcastPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.MeetingBroadcastPolicyUi model)
        {
            Model.MeetingBroadcastPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnCallParkPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.CallParkPolicyUi model)
        {
            Model.CallParkPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnCallingPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.CallingPolicyUi model)
        {
            Model.CallingPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnCallerIdPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.CallerIdPolicyUi model)
        {
            Model.CallerIdPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnChannelsPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.ChannelsPolicyUi model)
        {
            Model.ChannelsPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnUpdateManagementPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.UpdateManagementPolicyUi model)
        {
            Model.UpdateManagementPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnEmergencyCallingPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallingPolicyUi model)
        {
            Model.EmergencyCallingPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnEmergencyCallRoutingPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallRoutingPolicyUi model)
        {
            Model.EmergencyCallRoutingPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnDialPlanChanged(Dto.Organizations.MicrosoftTeams.Policies.DialPlanUi model)
        {
            Model.DialPlan = model;
            await OnChange.InvokeAsync(Model);
        }

        private async Task OnOnlineVoiceRoutingPolicyChanged(Dto.Organizations.MicrosoftTeams.Policies.OnlineVoiceRoutingPolicyUi model)
        {
            Model.OnlineVoiceRoutingPolicy = model;
            await OnChange.InvokeAsync(Model);
        }

        /// <summary>
        /// Sequence numbers are hard-coded so each source position keeps the same number whether or
        /// not earlier blocks are emitted. Blazor's diff matches frames by sequence, so numbers
        /// computed at run time, for example with a counter, would shift every later editor
        /// whenever one policy is null. That would force those editors to be rebuilt. The numbers
        /// run 0 to 48 without gaps and must stay unique, so a new block or parameter needs fresh
        /// numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null policy skips its editor entirely. For example, a plan with only
            // MessagingPolicy set emits one component at sequence 4, and frames 0 to 3 are never
            // written.
            if (Model.MeetingPolicy != null)
            {
                builder.OpenComponent<MeetingPolicy>(0);
                builder.AddComponentParameter(1, "Model", Model.MeetingPolicy);
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after the handler finishes. The editor then gets the new policy object
                // from Model.
                builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.MeetingPolicyUi>(this, OnMeetingPolicyChanged));
                builder.AddComponentParameter(3, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.MessagingPolicy != null)
            {
                builder.OpenComponent<MessagingPolicy>(4);
                builder.AddComponentParameter(5, "Model", Model.MessagingPolicy);
                builder.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.MessagingPolicyUi>(this, OnMessagingPolicyChanged));
                builder.AddComponentParameter(7, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.MeetingBroadcastPolicy != null)
            {
                builder.OpenComponent<MeetingBroadcastPolicy>(8);
                builder.AddComponentParameter(9, "Model", Model.MeetingBroadcastPolicy);
                builder.AddComponentParameter(10, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.MeetingBroadcastPolicyUi>(this, OnMeetingBroadcastPolicyChanged));
                builder.AddComponentParameter(11, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.CallParkPolicy != null)
            {
                builder.OpenComponent<CallParkPolicy>(12);
                builder.AddComponentParameter(13, "Model", Model.CallParkPolicy);
                builder.AddComponentParameter(14, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.CallParkPolicyUi>(this, OnCallParkPolicyChanged));
                builder.AddComponentParameter(15, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.CallingPolicy != null)
            {
                builder.OpenComponent<CallingPolicy>(16);
                builder.AddComponentParameter(17, "Model", Model.CallingPolicy);
                builder.AddComponentParameter(18, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.CallingPolicyUi>(this, OnCallingPolicyChanged));
                builder.AddComponentParameter(19, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.CallerIdPolicy != null)
            {
                builder.OpenComponent<CallerIdPolicy>(20);
                builder.AddComponentParameter(21, "Model", Model.CallerIdPolicy);
                builder.AddComponentParameter(22, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.CallerIdPolicyUi>(this, OnCallerIdPolicyChanged));
                builder.AddComponentParameter(23, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.ChannelsPolicy != null)
            {
                builder.OpenComponent<ChannelsPolicy>(24);
                builder.AddComponentParameter(25, "Model", Model.ChannelsPolicy);
                builder.AddComponentParameter(26, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.ChannelsPolicyUi>(this, OnChannelsPolicyChanged));
                builder.AddComponentParameter(27, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.UpdateManagementPolicy != null)
            {
                builder.OpenComponent<UpdateManagementPolicy>(28);
                builder.AddComponentParameter(29, "Model", Model.UpdateManagementPolicy);
                builder.AddComponentParameter(30, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.UpdateManagementPolicyUi>(this, OnUpdateManagementPolicyChanged));
                builder.AddComponentParameter(31, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.EmergencyCallingPolicy != null)
            {
                builder.OpenComponent<EmergencyCallingPolicy>(32);
                builder.AddComponentParameter(33, "Model", Model.EmergencyCallingPolicy);
                builder.AddComponentParameter(34, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallingPolicyUi>(this, OnEmergencyCallingPolicyChanged));
                // This is the only block with four parameters. It uses sequences 32 to 36, so the
                // next block begins at 37 rather than 36.
                builder.AddComponentParameter(35, "OrgItemId", OrgItemId);
                builder.AddComponentParameter(36, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.EmergencyCallRoutingPolicy != null)
            {
                builder.OpenComponent<EmergencyCallRoutingPolicy>(37);
                builder.AddComponentParameter(38, "Model", Model.EmergencyCallRoutingPolicy);
                builder.AddComponentParameter(39, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallRoutingPolicyUi>(this, OnEmergencyCallRoutingPolicyChanged));
                builder.AddComponentParameter(40, "Disabled", Disabled);
                builder.CloseComponent();
            }

            if (Model.DialPlan != null)
            {
                builder.OpenComponent<DialPlan>(41);
                builder.AddComponentParameter(42, "Model", Model.DialPlan);
                builder.AddComponentParameter(43, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.DialPlanUi>(this, OnDialPlanChanged));
                builder.AddComponentParameter(44, "Disabled", Disabled);
                builder.CloseComponent();
            }

            // This is the last editor, and its frames use the highest sequence numbers, 45 to 48.
            if (Model.OnlineVoiceRoutingPolicy != null)
            {
                builder.OpenComponent<OnlineVoiceRoutingPolicy>(45);
                builder.AddComponentParameter(46, "Model", Model.OnlineVoiceRoutingPolicy);
                builder.AddComponentParameter(47, "OnChange", EventCallback.Factory.Create<Dto.Organizations.MicrosoftTeams.Policies.OnlineVoiceRoutingPolicyUi>(this, OnOnlineVoiceRoutingPolicyChanged));
                builder.AddComponentParameter(48, "Disabled", Disabled);
                builder.CloseComponent();
            }
        }
    }
}

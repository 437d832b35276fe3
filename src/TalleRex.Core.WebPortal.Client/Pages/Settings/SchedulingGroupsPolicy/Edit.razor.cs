/*
 * Serves both the add and edit routes for a scheduling-group setting. It wraps
 * Components.EditSettings in a Shared.Authorize gate that requires view access to the
 * scheduling-groups settings control. The three query-string values are bound to parameters and
 * passed straight through to EditSettings, so the same page handles adding and editing depending
 * on what the URL carries.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy
{
    [Layout(typeof(Shared.MainLayout))]
    [Authorize]
    [Route("/settings/scheduling-groups/add")]
    [Route("/settings/scheduling-groups/edit")]
    public class Edit : ComponentBase
    {
        /// <summary>
        /// Bound from the id query value, and left at 0 when the URL has no id.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "type")]
        public string PresetType { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SchedulingGroupsSettings_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                // EditSettings gets the raw query values unchanged, so any difference between
                // adding and editing is decided inside that component.
                content.OpenComponent<Components.EditSettings>(4);
                content.AddComponentParameter(5, "Id", Id);
                content.AddComponentParameter(6, "UserId", UserId);
                content.AddComponentParameter(7, "PresetType", PresetType);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

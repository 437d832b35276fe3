/*
 * Shows an initially collapsed panel with a UseDefault checkbox and, only while UseDefault is
 * false, an AllowPreview checkbox. Each box writes its value into Model through ValueChanged and
 * also calls HandleOnChange, which hands the whole Model to the parent via OnChange. Disabled
 * applies to both boxes alike.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

#nullable disable

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies
{
    public class UpdateManagementPolicy : ComponentBase
    {
        [Parameter] public UpdateManagementPolicyUi Model { get; set; }
        [Parameter] public EventCallback<UpdateManagementPolicyUi> OnChange { get; set; }

        [Parameter] public bool Disabled { get; set; }

        /// <summary>
        /// The bool argument is ignored; the parent always receives the Model object itself rather
        /// than the toggled value.
        /// </summary>
        async Task HandleOnChange(bool value) => await OnChange.InvokeAsync(Model);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "Collapsed", true);
            builder.AddAttribute(2, "Header", (RenderFragment)(header =>
                header.AddContent(3, LocalizationHelper.Localize<UpdateManagementPolicy>(this, "Title", null))));
            builder.AddAttribute(4, "Body", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(5);
            builder.AddComponentParameter(6, "For", (Expression<Func<bool>>)(() => Model.UseDefault));
            // OnChanged and ValueChanged are separate callbacks, so the order in which Model is
            // updated and OnChange fires is decided by CheckBoxFor.
            builder.AddComponentParameter(7, "OnChanged", EventCallback.Factory.Create<bool>(this, HandleOnChange));
            builder.AddComponentParameter(8, "Disabled", Disabled);
            builder.AddComponentParameter(9, "Value", Model.UseDefault);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.UseDefault = value));
            builder.CloseComponent();

            // Because the callbacks target this component, it re-renders after a toggle:
            // UseDefault true shows one box, false shows both. AllowPreview keeps its value while
            // hidden; checking UseDefault does not reset it.
            if (!Model.UseDefault)
            {
                builder.OpenComponent<CheckBoxFor<bool>>(11);
                builder.AddComponentParameter(12, "For", (Expression<Func<bool>>)(() => Model.AllowPreview));
                builder.AddComponentParameter(13, "OnChanged", EventCallback.Factory.Create<bool>(this, HandleOnChange));
                builder.AddComponentParameter(14, "Disabled", Disabled);
                builder.AddComponentParameter(15, "Value", Model.AllowPreview);
                builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.AllowPreview = value));
                builder.CloseComponent();
            }
        }
    }
}

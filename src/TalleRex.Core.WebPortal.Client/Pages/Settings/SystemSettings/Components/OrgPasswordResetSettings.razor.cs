/*
 * Renders the organisation password reset settings: an EnablePasswordReset checkbox and, only
 * while it is ticked, a number input for the reset link life span in hours. Both write straight
 * into the parent-supplied Model, and the re-render after each change shows or hides the number
 * input.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public class OrgPasswordResetSettings : ComponentBase
    {
        /// <summary>
        /// The settings model edited by this component.
        /// </summary>
        [Parameter]
        public OrgPasswordResetSettingsModel Model { get; set; }

        /// <summary>
        /// Callback paired with <see cref="Model"/> for two-way binding.
        /// </summary>
        [Parameter]
        public EventCallback<OrgPasswordResetSettingsModel> ModelChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.EnablePasswordReset));
            builder.AddComponentParameter(2, "Class", "input-group");
            builder.AddComponentParameter(3, "ShowLabel", true);
            builder.AddComponentParameter(4, "Value", Model.EnablePasswordReset);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { Model.EnablePasswordReset = value; }));
            builder.CloseComponent();

            // Clearing the box hides the life span input but keeps its last value in Model.
            if (Model.EnablePasswordReset)
            {
                builder.OpenComponent<EditorWithLabelFor<int>>(6);
                builder.AddComponentParameter(7, "For", (Expression<Func<int>>)(() => Model.PasswordResetLinkLifeSpanHours));
                builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    // Unlike the audit log inputs, no Min or Max is passed, so this control sets
                    // no range and zero or negative values reach Model unchanged.
                    childBuilder.OpenComponent<NumberInput<int>>(9);
                    childBuilder.AddComponentParameter(10, "Value", Model.PasswordResetLinkLifeSpanHours);
                    childBuilder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { Model.PasswordResetLinkLifeSpanHours = value; }));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}

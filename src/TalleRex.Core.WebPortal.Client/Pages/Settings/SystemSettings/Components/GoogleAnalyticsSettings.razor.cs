/*
 * Renders a single labelled text input bound to the model's GoogleAccountId. Typing writes the
 * value straight into the parent-supplied Model, and ComponentBase re-renders this component
 * through the callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public class GoogleAnalyticsSettings : ComponentBase
    {
        /// <summary>
        /// The settings model edited by this component.
        /// </summary>
        [Parameter]
        public GoogleAnalyticsSettingsModel Model { get; set; }

        /// <summary>
        /// Callback paired with <see cref="Model"/> for two-way binding.
        /// </summary>
        [Parameter]
        public EventCallback<GoogleAnalyticsSettingsModel> ModelChanged { get; set; }

        /// <summary>
        /// Each render rebuilds the editor from the current Model, so Model must be set before the
        /// first render or reading GoogleAccountId fails.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => Model.GoogleAccountId));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<TextInput<string>>(3);
                childBuilder.AddComponentParameter(4, "Value", Model.GoogleAccountId);
                // No trimming or validation happens here, so the value is stored exactly as typed.
                childBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.GoogleAccountId = value; }));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

/*
 * Renders the telemetry settings section over a model supplied by the parent: an optional status
 * alert, then a labelled text input for the consumer group with a localized hint below it. Edits
 * are written straight into the Model instance the parent passed in, so the parent sees the new
 * value through its own reference to that object.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public class TelemetrySettings : ComponentBase
    {
        [Parameter]
        public TelemetrySettingsModel Model { get; set; }

        [Parameter]
        public EventCallback<TelemetrySettingsModel> ModelChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Model must be non-null before the first render, because it is dereferenced here
            // without a check. A null or empty StatusMessage renders no alert at all.
            if (!string.IsNullOrEmpty(Model.StatusMessage))
            {
                builder.OpenComponent<Alert>(0);
                // StatusOk only picks the alert colour: true gives Success and false gives Danger.
                builder.AddComponentParameter(1, "Style", Model.StatusOk ? AlertStyle.Success : AlertStyle.Danger);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(alert => alert.AddContent(3, Model.StatusMessage)));
                builder.CloseComponent();
            }

            builder.OpenComponent<EditorWithLabelFor<string>>(4);
            builder.AddComponentParameter(5, "Expression", (Expression<Func<string>>)(() => Model.ConsumerGroup));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(7);
                editor.AddComponentParameter(8, "Value", Model.ConsumerGroup);
                editor.AddComponentParameter(9, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Model.ConsumerGroup = value));
                editor.CloseComponent();

                editor.OpenElement(11, "div");
                editor.AddAttribute(12, "class", "form-text");
                // The hint text is looked up under the ConsumerGroupHint key for the model type.
                editor.AddContent(14, LocalizationHelper.Localize(typeof(TelemetrySettingsModel), "ConsumerGroupHint"));
                editor.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}

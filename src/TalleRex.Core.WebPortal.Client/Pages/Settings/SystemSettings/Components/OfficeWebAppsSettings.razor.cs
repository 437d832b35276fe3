/*
 * Renders the Office web apps settings: a checkbox for EnableWopi and, only while it is ticked,
 * text inputs for the server address and the culture. Each change is written straight into the
 * parent-supplied Model. Because the callbacks target this component, ticking or clearing the box
 * re-renders the panel and shows or hides the two inputs at once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public class OfficeWebAppsSettings : ComponentBase
    {
        /// <summary>
        /// The settings model edited by this component.
        /// </summary>
        [Parameter]
        public OfficeWebAppsSettingsModel Model { get; set; }

        /// <summary>
        /// Callback paired with <see cref="Model"/> for two-way binding.
        /// </summary>
        [Parameter]
        public EventCallback<OfficeWebAppsSettingsModel> ModelChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers here are fixed per source position so the renderer can match
            // frames between renders, even when the conditional block below appears or disappears.
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.EnableWopi));
            builder.AddComponentParameter(2, "Class", "input-group");
            builder.AddComponentParameter(3, "ShowLabel", true);
            builder.AddComponentParameter(4, "Value", Model.EnableWopi);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { Model.EnableWopi = value; }));
            builder.CloseComponent();

            // Clearing the box only hides the inputs below; the address and culture already in
            // Model are left unchanged.
            if (Model.EnableWopi)
            {
                builder.OpenComponent<EditorWithLabelFor<string>>(6);
                builder.AddComponentParameter(7, "For", (Expression<Func<string>>)(() => Model.OfficeOnlineServerAddress));
                builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<TextInput<string>>(9);
                    childBuilder.AddComponentParameter(10, "Value", Model.OfficeOnlineServerAddress);
                    // Stored exactly as typed, with no trimming or format check, like the culture
                    // value below.
                    childBuilder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.OfficeOnlineServerAddress = value; }));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(12, "\r\n    ");
                builder.OpenComponent<EditorWithLabelFor<string>>(13);
                builder.AddComponentParameter(14, "For", (Expression<Func<string>>)(() => Model.Culture));
                builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<TextInput<string>>(16);
                    childBuilder.AddComponentParameter(17, "Value", Model.Culture);
                    childBuilder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.Culture = value; }));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}

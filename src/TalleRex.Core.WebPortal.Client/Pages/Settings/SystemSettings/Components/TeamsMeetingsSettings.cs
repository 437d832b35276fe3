/*
 * Renders the Teams meetings settings form as a localized description paragraph, two labelled ID
 * fields and a secret field. Both ID fields go through RenderIdInput, which pairs a text box with
 * a copy-to-clipboard button fed the same value. Each edit is written straight into the shared
 * Model object by a callback bound to this component, which re-renders it so the copy button picks
 * up the new text.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public class TeamsMeetingsSettings : ComponentBase
    {
        /// <summary>
        /// Hint text shown in both ID text boxes while they are empty; it is never written into the
        /// model or copied.
        /// </summary>
        private const string GuidPlaceholder = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Edited in place: every setter lambda below assigns to this same instance, so the parent
        /// that supplied it sees the edits on its own object.
        /// </summary>
        [Parameter] public TeamsMeetingsSettingsModel Model { get; set; } = default!;
        [Parameter] public EventCallback<TeamsMeetingsSettingsModel> ModelChanged { get; set; }

        /// <summary>
        /// The sequence numbers here are fixed literals that rise in source order, which lets the
        /// renderer match frames between renders; they must stay constant and increasing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "text-muted");
            builder.AddContent(2, LocalizationHelper.Localize(this, "Description", null));
            builder.CloseElement();

            builder.OpenComponent<EditorWithLabelFor<string>>(3);
            builder.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => Model.TenantId));
            // The ChildContent fragment is given its own builder, so RenderIdInput's sequence
            // numbers can start again at 0 without clashing with the ones in this method.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
                RenderIdInput(content, Model.TenantId, value => Model.TenantId = value)));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(6);
            builder.AddComponentParameter(7, "For", (Expression<Func<string>>)(() => Model.ClientId));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
                RenderIdInput(content, Model.ClientId, value => Model.ClientId = value)));
            builder.CloseComponent();

            builder.OpenComponent<SecretInputFor>(9);
            builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => Model.ClientSecret));
            builder.AddComponentParameter(11, "Value", Model.ClientSecret);
            builder.AddComponentParameter(12, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.ClientSecret = value));
            // The secret text and the reuse flag are separate parameters with separate callbacks,
            // so each is stored independently on the model.
            builder.AddComponentParameter(13, "UseExisting", Model.UseExistingClientSecret);
            builder.AddComponentParameter(14, "UseExistingChanged",
                EventCallback.Factory.Create<bool>(this, value => Model.UseExistingClientSecret = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes one ID field into the fragment's builder. The value is read when rendering, and
        /// the callback's receiver is this component, so after an edit this component re-renders
        /// and both the input and the copy button get the updated text.
        /// </summary>
        private void RenderIdInput(RenderTreeBuilder builder, string value, Action<string> setValue)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "input-with-trailing-icon");

            builder.OpenComponent<TextInput<string>>(2);
            builder.AddComponentParameter(3, "placeholder", GuidPlaceholder);
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();

            builder.OpenComponent<CopyToClipboard>(6);
            builder.AddComponentParameter(7, "Title", LocalizationHelper.Localize(this, "CopyToClipboard", null));
            // Copies the model's value as of this render; an empty field copies that stored value,
            // not the placeholder.
            builder.AddComponentParameter(8, "TextToCopy", value);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}

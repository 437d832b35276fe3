/*
 * Renders the Twilio settings form: the account SID in a plain text input, the auth token through
 * a secret input, and the sending phone number through a phone input. Every value is written
 * directly into the shared Model object by callbacks whose receiver is this component, so each
 * edit triggers a re-render showing the model's current state.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public class TwilioSettings : ComponentBase
    {
        /// <summary>
        /// Mutated in place by the setter lambdas below rather than replaced, so the parent's
        /// object carries the edits.
        /// </summary>
        [Parameter] public TwilioSettingsModel Model { get; set; } = default!;
        [Parameter] public EventCallback<TwilioSettingsModel> ModelChanged { get; set; }

        /// <summary>
        /// The sequence numbers 0 to 11 are fixed, rising literals so frames can be matched between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => Model.AccountSid));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                // This fragment has its own builder, so its sequence numbers restart at 0
                // independently of the outer ones.
                content.OpenComponent<TextInput<string>>(0);
                content.AddComponentParameter(1, "Value", Model.AccountSid);
                content.AddComponentParameter(2, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Model.AccountSid = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SecretInputFor>(3);
            builder.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => Model.AuthToken));
            builder.AddComponentParameter(5, "Value", Model.AuthToken);
            builder.AddComponentParameter(6, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.AuthToken = value));
            // The reuse flag has its own change callback, so it is stored apart from the token
            // text.
            builder.AddComponentParameter(7, "UseExisting", Model.UseExistingAuthToken);
            builder.AddComponentParameter(8, "UseExistingChanged",
                EventCallback.Factory.Create<bool>(this, value => Model.UseExistingAuthToken = value));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(9);
            builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => Model.PhoneFrom));
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content =>
            {
                // The sender number goes through the phone input component, but the model still
                // receives it as a plain string.
                content.OpenComponent<PhoneInputExt>(0);
                content.AddComponentParameter(1, "Value", Model.PhoneFrom);
                content.AddComponentParameter(2, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Model.PhoneFrom = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

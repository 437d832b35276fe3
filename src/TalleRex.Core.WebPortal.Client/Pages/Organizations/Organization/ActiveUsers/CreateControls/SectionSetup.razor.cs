/*
 * Prepares and renders the notification options of the user-creation form. On initialization it
 * copies defaults from Model.CreationOptions into the model and subscribes to the cascading Create
 * page's OnIsMailboxUserChanged event, which Dispose removes. That handler prefills the
 * notification addresses from the user principal name. Rendering shows a welcome-letter checkbox,
 * with an address field only while it is checked. For mailbox users only, it adds a
 * setup-instructions checkbox with its own address field. Every condition is read from the model
 * at render time.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public class SectionSetup : ComponentBase, IDisposable
    {
        [Parameter]
        public OrgUserCreationModel Model { get; set; } = default!;

        [CascadingParameter(Name = "Page")]
        protected Create? Page { get; set; }

        protected override void OnInitialized()
        {
            if (Page != null)
            {
                // Balanced by the unsubscription in Dispose.
                Page.OnIsMailboxUserChanged += SetEmailSetupInstructions;
            }

            // установка значения по-умолчанию
            Model.SendEmailSetupInstructions = Model.CreationOptions.EmailSetupInstructions;
            // These assignments run on every initialization and overwrite any values the model
            // already holds for these fields.
            Model.IsSendWelcomeUserLetter = Model.CreationOptions.WelcomeUserEmailChecked;
            Model.IsSendEmailSetupInstructions = Model.CreationOptions.EmailSetupInstructionsChecked;

            base.OnInitialized();
        }

        private Task SetEmailSetupInstructions(bool isMailboxUser)
        {
            var putEmail = Model.UserPrincipalName?.StartsWith('@') ?? true;
            Model.SendWelcomeUserEmail = putEmail ? Model.SendWelcomeUserEmail : Model.UserPrincipalName;
            Model.SendEmailSetupInstructions = putEmail ? String.Empty : Model.UserPrincipalName;
            
            // Triggered by a page event rather than an EventCallback, so a re-render must be
            // requested explicitly.
            StateHasChanged();
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            if (Page != null)
            {
                Page.OnIsMailboxUserChanged -= SetEmailSetupInstructions;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.IsSendWelcomeUserLetter));
            builder.AddComponentParameter(2, "Value", Model.IsSendWelcomeUserLetter);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { Model.IsSendWelcomeUserLetter = value; }));
            builder.CloseComponent();

            // The address field disappears when the box is unchecked, but the address stays in the
            // model.
            if (Model.IsSendWelcomeUserLetter)
            {
                builder.OpenComponent<FormGroup>(4);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<EditorWithValidatiorFor<string>>(6);
                    group.AddComponentParameter(7, "For", (Expression<Func<string>>)(() => Model.SendWelcomeUserEmail));
                    group.AddComponentParameter(8, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(9);
                        editor.AddComponentParameter(10, "Value", Model.SendWelcomeUserEmail);
                        editor.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.SendWelcomeUserEmail = value; }));
                        editor.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // IsMailboxUser is read on each render, so the setup block appears or disappears as
            // the page changes that flag.
            if (Model.IsMailboxUser)
            {
                builder.OpenComponent<CheckBoxFor<bool>>(12);
                builder.AddComponentParameter(13, "For", (Expression<Func<bool>>)(() => Model.IsSendEmailSetupInstructions));
                builder.AddComponentParameter(14, "Value", Model.IsSendEmailSetupInstructions);
                builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { Model.IsSendEmailSetupInstructions = value; }));
                builder.CloseComponent();

                // As with the welcome letter, unchecking hides the field but keeps the typed
                // address in the model.
                if (Model.IsSendEmailSetupInstructions)
                {
                    builder.OpenComponent<FormGroup>(16);
                    builder.AddAttribute(17, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenComponent<EditorWithValidatiorFor<string>>(18);
                        group.AddComponentParameter(19, "For", (Expression<Func<string>>)(() => Model.SendEmailSetupInstructions));
                        group.AddComponentParameter(20, "ChildContent", (RenderFragment)(editor =>
                        {
                            editor.OpenComponent<TextInput<string>>(21);
                            editor.AddComponentParameter(22, "Value", Model.SendEmailSetupInstructions);
                            editor.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.SendEmailSetupInstructions = value; }));
                            editor.CloseComponent();
                        }));
                        group.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
        }
    }
}

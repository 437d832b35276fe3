/*
 * A Blazor page, built by hand with RenderTreeBuilder, that loads a mailbox's setup-instruction
 * model, lets the user edit its To and Cc addresses and sends the instructions. InitializeAsync
 * fills _model from MailboxController. Rendering shows a spinner while the inherited IsLoading
 * flag is set, then the edit tabs, then the form only once a model exists. A valid submit runs
 * SendSetupInstructions, which holds _isUpdating true around the background send so the submit
 * button shows its loading state. The same _model feeds the input bindings, the HTML preview and
 * the send call, so whatever was typed into the inputs is what gets sent.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Helpers;

using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;
using static System.Console;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs
{
    [Route("/organizations/exchange-server/mailboxes/setup")]
    [Authorize]
    [Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    public class SetupInstructions : EditMailboxBase
    {
        /// <summary>
        /// Null until the fetch succeeds, and it stays null if the fetch throws; BuildPageContent
        /// then renders only the tabs.
        /// </summary>
        private MailboxSetupInstructionsUi _model;

        /// <summary>
        /// Feeds the submit button's IsLoading and is true only while SendSetupInstructions runs.
        /// </summary>
        private bool _isUpdating;

        protected override async Task InitializeAsync()
        {
            try
            {
                _model = await MailboxController.GetMailboxSetupInstructions(OrgItemId, PackageId, MailboxId);

            }
            catch (Exception ex)
            {
                // The error is toasted and not rethrown, so the page still renders with _model
                // left null.
                await ErrorHelper.ToastError(Js, ex);
            }

        }

        private async Task SendSetupInstructions()
        {
            // Set before the first await so that the render Blazor performs when the handler
            // yields already shows the button as loading.
            _isUpdating = true;

            try
            {
                // The action runs with localized in-progress and success messages.
                await BackgroundActions.RunActionAsync(async () =>
                    {
                        // Sends the current _model, including any To and Cc values typed into the
                        // form.
                        await MailboxController.SendMailboxSetupInstructions(OrgItemId, MailboxId, _model);
                    }, LocalizationHelper.Localize<SetupInstructions>(this, "Init.Send"),
                    LocalizationHelper.Localize<SetupInstructions>(this, "Success.Send"), "");
            }
            catch (Exception e)
            {
                // The background action has already shown the error, so it is only written to the
                // console here; rethrowing would skip the render that clears the button.
                WriteLine(e);
            }
            finally
            {
                // Reset in finally so the button is enabled again whether the send succeeded or
                // threw.
                _isUpdating = false;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diffing can match each source
            // position across renders; they must not be computed or reordered.
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddAttribute(1, "Control", TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_MailboxSetup);
            // The page body is passed as ChildContent so that PageContainerExt wraps it.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            if (IsLoading)
            {
                builder.OpenComponent<Spinner>(3);
                builder.AddAttribute(4, "DisplayLabel", true);
                builder.CloseComponent();
                // Returning here keeps the tabs and form out of the tree until loading ends.
                return;
            }

            builder.OpenComponent<EditMailboxTabs>(5);
            builder.AddAttribute(6, "OrgItemId", OrgItemId);
            builder.AddAttribute(7, "MailboxId", (int?)MailboxId);
            builder.AddAttribute(8, "CurrentTab", EditTabs.Setup);
            builder.AddAttribute(9, "PackageId", PackageId);
            builder.CloseComponent();

            // The form bindings below dereference _model, so nothing is rendered past the tabs
            // when the load failed.
            if (_model == null)
            {
                return;
            }

            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(11);
            builder.AddAttribute(12, "Model", _model);
            // EditForm runs validation against _model first and invokes SendSetupInstructions only
            // when it passes.
            builder.AddAttribute(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SendSetupInstructions));
            builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)BuildFormContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment for the form's EditContext. The context is not used, because the
        /// inputs bind to _model directly.
        /// </summary>
        private RenderFragment BuildFormContent(EditContext context)
        {
            return builder =>
            {
                builder.OpenComponent<CollapsedPanel>(15);
                builder.AddAttribute(16, "BodyClass", "w-card-body ml-auto mr-auto");
                builder.AddAttribute(17, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(18, LocalizationHelper.Localize<SetupInstructions>(this, "Header"));
                }));
                builder.AddAttribute(19, "Body", (RenderFragment)BuildSendForm);
                builder.CloseComponent();

                builder.OpenComponent<Panel>(50);
                builder.AddAttribute(51, "Title", LocalizationHelper.Localize<SetupInstructions>(this, "Title"));
                builder.AddAttribute(52, "ChildContent", (RenderFragment)(preview =>
                {
                    preview.OpenComponent<HtmlPreview>(53);
                    // Shows the model's EmailContent as HTML. Edits to To or Cc do not change this
                    // text.
                    preview.AddAttribute(54, "Html", _model.EmailContent);
                    preview.CloseComponent();
                }));
                builder.CloseComponent();
            };
        }

        private void BuildSendForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(20);
            // The For expression points the labelled editor at the To property of the form's
            // model.
            builder.AddAttribute(21, "For", (Expression<Func<string>>)(() => _model.To));
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TrailingIconWrapper>(23);
                editor.AddAttribute(24, "IconClass", "fas fa-envelope");
                editor.AddAttribute(25, "ChildContent", (RenderFragment)(input =>
                {
                    input.OpenComponent<TextInput<string>>(26);
                    input.AddAttribute(27, "Value", _model.To);
                    // Writes each change back into _model.To, which completes the manual two-way
                    // binding with the Value attribute above.
                    input.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _model.To = value; }));
                    input.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            // Same structure as the To editor, with its own sequence range so the two editors
            // never share numbers.
            builder.OpenComponent<EditorWithLabelFor<string>>(30);
            builder.AddAttribute(31, "For", (Expression<Func<string>>)(() => _model.Cc));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TrailingIconWrapper>(33);
                editor.AddAttribute(34, "IconClass", "fas fa-envelope");
                editor.AddAttribute(35, "ChildContent", (RenderFragment)(input =>
                {
                    input.OpenComponent<TextInput<string>>(36);
                    input.AddAttribute(37, "Value", _model.Cc);
                    input.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _model.Cc = value; }));
                    input.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(40);
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<Button>(42);
                // A submit button triggers the enclosing EditForm's validation and then
                // OnValidSubmit.
                group.AddAttribute(43, "Type", ButtonType.Submit);
                // Reads _isUpdating on each render, so the spinner follows the send's progress.
                group.AddAttribute(44, "IsLoading", _isUpdating);
                group.AddAttribute(45, "Style", ButtonStyle.Primary);
                group.AddAttribute(46, "IconClass", "fas fa-paper-plane");
                group.AddAttribute(47, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddContent(48, LocalizationHelper.Localize<SetupInstructions>(this, "Button.Send"));
                }));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

/*
 * Renders the setup-instructions tab of an active user's edit page. It loads a SetupInstructionsUi
 * model for the account and org item named in the query string, then shows the user tabs, a
 * collapsible send form with To and Cc fields, and an HTML preview of the email body. The render
 * tree is built by hand: BuildRenderTree wraps BuildPageContent, which hosts BuildSendForm, and
 * all three read the shared Model property. Until OnInitializedAsync assigns Model, both
 * PageContainerExt and the page content show a spinner instead of the form. Submitting the form
 * calls HandleSubmit, which sends the instructions through the injected controller and reports the
 * outcome as a toast.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/active-users/edit-tabs/setup-instructions")]
    public class SetupInstructions : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute to each div this component opens itself, so styles scoped
        /// to this attribute match those elements; it is not passed to the child components.
        /// </summary>
        private const string ScopeAttribute = "b-qg6wveo3qy";

        [Inject]
        protected IOrganizationSharedController Controller { get; set; } = default!;

        [Inject]
        protected IJSRuntime Js { get; set; } = default!;

        /// <summary>
        /// Bound from the accountId query-string value; when the value is absent it stays 0 and is
        /// passed on unchanged to both controller calls and the tab strip.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "accountId")]
        public int AccountId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Only forwarded to UserTabs; neither controller call receives it.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync completes; the form edits its To and Cc properties in
        /// place, and HandleSubmit reads them back.
        /// </summary>
        public SetupInstructionsUi Model { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            // The first render can happen while this call is still pending, which is why the
            // render code tests Model for null.
            Model = await Controller.GetSetupInstructions(OrgItemId, AccountId);
            await base.OnInitializedAsync();
        }

        private async Task HandleSubmit()
        {
            try
            {
                // The spinner is disposed in the inner finally whether the send succeeds or
                // throws; a failure inside ShowSpinner itself skips that block and goes straight
                // to the outer catch.
                GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
                try
                {
                    // Addresses are trimmed of surrounding whitespace before sending; a null To or
                    // Cc would throw here and be reported through the error toast below.
                    await Controller.SendSetupInstructions(
                        OrgItemId,
                        AccountId,
                        Model.To.Trim(),
                        Model.Cc.Trim());

                    await JsHelper.ToastSuccess(
                        Js,
                        LocalizationHelper.Localize<SetupInstructions>(this, "Success.ORGANIZATION_LETTER_SEND"),
                        timeout: 5000);
                }
                finally
                {
                    if (spinner is not null) await spinner.DisposeAsync();
                }
            }
            catch (Exception ex)
            {
                // Any exception from showing the spinner, sending, or the success toast ends here,
                // so the user gets a localized error toast for 5000 ms rather than an unhandled
                // failure.
                await ErrorHelper.ToastError(
                    Js,
                    ex,
                    LocalizationHelper.Localize<SetupInstructions>(this, "Error.ORGANIZATION_LETTER_SEND"),
                    5000);
            }
        }

        /// <summary>
        /// Sequence numbers are literal constants so Blazor's diffing can match frames across
        /// renders; keep them fixed when editing and give new frames their own numbers rather than
        /// computing them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ActiveUserLayout>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenElement(2, "div");
                layout.AddAttribute(3, "class", "setup-instructions-container");
                layout.AddAttribute(4, ScopeAttribute);
                layout.OpenComponent<PageContainerExt>(5);
                layout.AddComponentParameter(6, "Control", Control.SpaceExchangeServer_EditUser);
                // Makes the container show its own spinner while the model is still loading.
                layout.AddComponentParameter(7, "ShowSpinner", Model == null);
                layout.AddComponentParameter(8, "ContainerClass", "");
                // BuildPageContent runs inside the container each time this fragment renders,
                // reading the current Model.
                layout.AddAttribute(9, "ChildContent", (RenderFragment)BuildPageContent);
                layout.CloseComponent();
                layout.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder page)
        {
            page.OpenComponent<UserTabs>(10);
            page.AddComponentParameter(11, "AccountId", AccountId);
            page.AddComponentParameter(12, "PackageId", PackageId);
            page.AddComponentParameter(13, "OrgItemId", OrgItemId);
            page.AddComponentParameter(14, "SelectedTabType", UserTabType.SetupInstructions);
            page.CloseComponent();

            // While loading, only the tabs and a labelled spinner are rendered and the form and
            // preview are skipped, so BuildSendForm never runs with a null Model.
            if (Model == null)
            {
                page.OpenComponent<Spinner>(15);
                page.AddComponentParameter(16, "DisplayLabel", true);
                page.CloseComponent();
                return;
            }

            page.OpenComponent<CollapsedPanel>(17);
            page.AddComponentParameter(18, "ThinLayout", true);
            page.AddComponentParameter(19, "BodyClass", "w-card-body mb-2 ml-auto mr-auto");
            page.AddAttribute(20, "Header", (RenderFragment)(header =>
                header.AddContent(21, LocalizationHelper.Localize<SetupInstructions>(this, "Section_SendEmail"))));
            page.AddAttribute(22, "Body", (RenderFragment)BuildSendForm);
            page.CloseComponent();

            // Numbering jumps to 50 because 23 to 49 are used by BuildSendForm, which renders as
            // the panel body.
            page.OpenElement(50, "div");
            page.AddAttribute(51, "class", "setup-email-preview");
            page.AddAttribute(52, ScopeAttribute);

            page.OpenElement(53, "div");
            page.AddAttribute(54, "class", "setup-email-preview-label");
            page.AddAttribute(55, ScopeAttribute);
            // This label uses the overload without a component instance, keyed by
            // SetupInstructionsUi instead of this page.
            page.AddContent(56, LocalizationHelper.Localize<SetupInstructionsUi>("Body"));
            page.CloseElement();

            page.OpenElement(58, "div");
            page.AddAttribute(59, "class", "setup-email-preview-content");
            page.AddAttribute(60, ScopeAttribute);
            page.OpenComponent<HtmlPreview>(61);
            // Model.Body is handed to HtmlPreview as HTML markup, displayed below the send form.
            page.AddComponentParameter(62, "Html", Model.Body);
            page.CloseComponent();
            page.CloseElement();

            page.CloseElement();
        }

        private void BuildSendForm(RenderTreeBuilder body)
        {
            body.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(23);
            body.AddComponentParameter(24, "Model", Model);
            // Created with this component as receiver, so Blazor re-renders this component after
            // HandleSubmit finishes.
            body.AddComponentParameter(25, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            body.AddAttribute(26, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<EditorWithLabelFor<string>>(27);
                // The For expression identifies Model.To to the labelled editor, so the label and
                // any validation message follow that property.
                form.AddComponentParameter(28, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => Model.To));
                form.AddAttribute(29, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(30);
                    editor.AddComponentParameter(31, "Value", Model.To);
                    // Writing back through ValueChanged keeps Model.To, which HandleSubmit trims
                    // and sends, in step with the text box.
                    editor.AddComponentParameter(32, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, (string value) => Model.To = value));
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<EditorWithLabelFor<string>>(34);
                form.AddComponentParameter(35, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => Model.Cc));
                form.AddAttribute(36, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(37);
                    editor.AddComponentParameter(38, "Value", Model.Cc);
                    editor.AddComponentParameter(39, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, (string value) => Model.Cc = value));
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<FormGroup>(41);
                form.AddComponentParameter(42, "Class", "setup-send-btn-container");
                form.AddAttribute(43, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<Button>(44);
                    // A submit-type button, so clicking it submits the surrounding form rather
                    // than calling HandleSubmit directly.
                    group.AddComponentParameter(45, "Type", ButtonType.Submit);
                    group.AddComponentParameter(46, "Style", ButtonStyle.Primary);
                    group.AddComponentParameter(47, "IconClass", "brilalin-airplane");
                    group.AddAttribute(48, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(49, LocalizationHelper.Localize<SetupInstructions>(this, "Button_Send"))));
                    group.CloseComponent();
                }));
                form.CloseComponent();
            }));
            body.CloseComponent();
        }

        [Inject] 
        private Core.WebPortal.Client.Services.IconsService I { get; set; } = default!;
    }
}

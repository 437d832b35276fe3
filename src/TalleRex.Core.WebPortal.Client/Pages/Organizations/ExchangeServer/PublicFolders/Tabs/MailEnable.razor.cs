/*
 * Collects an email address for a public folder and mail-enables it. The folder, package and
 * organization ids arrive from the query string, and the email editor writes the account name and
 * domain into a fresh PublicFolderMailEnableUi. Submitting sends that model through
 * BackgroundActions to the controller's MailEnable call. Once that returns, and also on cancel,
 * the page navigates back to the public folder settings page with the same ids. Exceptions are
 * shown as toasts and skip the redirect.
 */
using System.Globalization;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/public-folder/mailenable")]
public class MailEnable : ComponentBase
{
    /// <summary>
    /// Created in OnInitialized and then filled by EmailChaged, so it is not null once the page has
    /// initialized.
    /// </summary>
    private PublicFolderMailEnableUi _model = null!;
    /// <summary>
    /// Set only around the background action and passed to the submit button as IsLoading.
    /// </summary>
    private bool _updating;

    /// <summary>
    /// Query values bind by the names given here, so any page linking here must use id, packageId
    /// and orgItemId.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int PublicFolderId { get; set; }

    /// <summary>
    /// Supplied by an ancestor as a cascading value; the submit path calls it, so the page expects
    /// to be rendered inside that provider.
    /// </summary>
    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IPublicFoldersController Controller { get; set; } = null!;

    /// <summary>
    /// A new empty model per page instance means each visit starts without an address, and the
    /// email editor must report one before submit does anything.
    /// </summary>
    protected override void OnInitialized()
    {
        _model = new PublicFolderMailEnableUi();

        base.OnInitialized();
    }

    /// <summary>
    /// Keeps only the account name and domain from the editor's OrgEmailAddress; these are the
    /// model fields this page sets.
    /// </summary>
    private void EmailChaged(OrgEmailAddress email)
    {
        _model.AccountName = email.AccountName;
        _model.Domain = email.DomainName;
    }

    /// <summary>
    /// Builds the settings-page URL the same way the General tab builds the mail-enable URL, so
    /// both directions carry the same id, packageId and orgItemId.
    /// </summary>
    private void RedirectBack()
    {
        var queryParams = new QueryParams
        {
            { QueryParam.Id, PublicFolderId.ToString(CultureInfo.InvariantCulture) }
        };

        var url =
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_PublicFolderSettings, packageId: PackageId, orgItemId: OrgItemId, queryParams: queryParams);

        NavigationManager.NavigateTo(url, false, false);
    }

    /// <summary>
    /// Checks the account name itself before doing any work: an empty one shows the
    /// Error.EmailEmpty toast and returns with _updating still false. Otherwise the controller call
    /// runs through BackgroundActions with the Init.Enable and Success.Enable messages, and then
    /// the page navigates back.
    /// </summary>
    private async Task MailEnablePublicFolder()
    {
        try
        {
            if (string.IsNullOrEmpty(_model.AccountName))
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<MailEnable>(this, "Error.EmailEmpty"));
                return;
            }

            // Set before the await: the event handler re-renders when the action first yields, so
            // the submit button shows its loading state while the call is pending.
            _updating = true;

            await BackgroundActions.RunActionAsync(async () =>
            {
                await Controller.MailEnable(OrgItemId, PublicFolderId, _model);
            }, LocalizationHelper.Localize<MailEnable>(this, "Init.Enable"),
                LocalizationHelper.Localize<MailEnable>(this, "Success.Enable"), "");
            RedirectBack();
        }
        catch (Exception e)
        {
            // Any exception from the action or the navigation becomes an error toast, and the user
            // stays on this page.
            await ErrorHelper.ToastError(Js, e);
        }

        // Reached on both the success path and the error path, so the button leaves its loading
        // state either way.
        _updating = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_CreatePublicFolder);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(containerBuilder =>
        {
            containerBuilder.OpenComponent<EditForm>(3);
            containerBuilder.AddComponentParameter(4, "Model", _model);
            containerBuilder.AddComponentParameter(5, "OnSubmit",
                EventCallback.Factory.Create<EditContext>(this, MailEnablePublicFolder));
            // The form's child content is a template over its EditContext, and each render
            // rebuilds the email editor and both buttons against the current _model and _updating.
            containerBuilder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<EditorWithLabelFor<string>>(7);
                formBuilder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => _model.AccountName));
                formBuilder.AddComponentParameter(9, "Class", "mt-3");
                formBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    // The editor is not given _model's values; it reports each choice through
                    // EmailChanged, which copies them into _model.
                    editorBuilder.OpenComponent<EOEmailAdressEditor>(11);
                    editorBuilder.AddComponentParameter(12, "EmailChanged",
                        EventCallback.Factory.Create<OrgEmailAddress>(this, EmailChaged));
                    editorBuilder.AddComponentParameter(13, "OrgItemId", OrgItemId);
                    editorBuilder.AddComponentParameter(14, "ShowOnlyMosDomains", false);
                    editorBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<Button>(16);
                formBuilder.AddComponentParameter(17, "Class", "mr-1");
                formBuilder.AddComponentParameter(18, "IsLoading", _updating);
                formBuilder.AddComponentParameter(19, "IconClass", "fas fa-check");
                formBuilder.AddComponentParameter(20, "Style", ButtonStyle.Primary);
                // Only this button is ButtonType.Submit, so it alone triggers OnSubmit and
                // therefore MailEnablePublicFolder.
                formBuilder.AddComponentParameter(21, "Type", ButtonType.Submit);
                formBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(23, LocalizationHelper.Localize<MailEnable>(this, "Button.Enable"));
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<Button>(25);
                formBuilder.AddComponentParameter(26, "Class", "mr-1");
                formBuilder.AddComponentParameter(27, "IconClass", "fas fa-times");
                formBuilder.AddComponentParameter(28, "Style", ButtonStyle.Light);
                // Cancel is a plain button, so it leaves through RedirectBack without submitting
                // the form or calling the controller.
                formBuilder.AddComponentParameter(29, "Type", ButtonType.Button);
                formBuilder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, RedirectBack));
                formBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(32, LocalizationHelper.Localize<MailEnable>(this, "Button.Cancel"));
                }));
                formBuilder.CloseComponent();
            }));
            containerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

/*
 * Renders, through a hand-built render tree, a form for creating a distribution group with a name,
 * an email address and a list of managers, then saves it through the distribution-list controller.
 * The child editors report changes through callbacks that copy their values into Model, which is
 * what the EditForm validates and what is sent on save. SaveSubmit clears an incomplete email,
 * validates, creates the group, shows a success toast and navigates to the general settings page
 * using the new group's email as the name parameter. The _isLoading flag drives both the page
 * spinner and the submit button's loading state.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/distribution-lists/create")]
public class Create : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; }

    /// <summary>
    /// Used only to build the redirect URL after a successful save.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Scopes the email editor, the manager selector and the create call to one organization item.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    private EOCreateDistributionGroup Model { get; init; } = new EOCreateDistributionGroup();
    /// <summary>
    /// Two-way bound to the selector's selected accounts; starting empty means a form saved without
    /// touching the selector keeps whatever ManagedBy the new Model holds.
    /// </summary>
    private EOAccount[] _managerSelection = Array.Empty<EOAccount>();
    /// <summary>
    /// Starts as an empty instance so SaveSubmit can read AccountName and DomainName before the
    /// editor has reported any change.
    /// </summary>
    private OrgEmailAddress _emailAddress = new OrgEmailAddress();
    private EditForm _form;
    private EOAccountSelector _managerSelector;
    /// <summary>
    /// Starts true so the spinner shows until OnInitializedAsync finishes.
    /// </summary>
    private bool _isLoading = true;
    
    /// <summary>
    /// The same instance is handed to the selector and to Reload, so both see one option set.
    /// </summary>
    private EOAccountOptions SelectManagerOptions { get; } = new EOAccountOptions
    {
        Mailboxes = true
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diffing can match frames between
        // renders; reusing or computing them would break incremental updates.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoDlistsCreate);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_EoDlists);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(pageContent =>
        {
            pageContent.OpenComponent<EditForm>(6);
            pageContent.AddComponentParameter(7, "Model", Model);
            pageContent.AddComponentParameter(8, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SaveSubmit));
            // The EditContext argument is not used; fields bind to Model through the For
            // expressions and callbacks.
            pageContent.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formContent =>
            {
                formContent.OpenComponent<EditorWithLabelFor<string>>(10);
                formContent.AddComponentParameter(11, "For", (Expression<Func<string>>)(() => Model.Name));
                formContent.AddComponentParameter(12, "Class", "mt-3");
                formContent.AddComponentParameter(13, "ChildContent", (RenderFragment)(nameContent =>
                {
                    nameContent.OpenComponent<TextInput<string>>(14);
                    nameContent.AddComponentParameter(15, "Value", Model.Name);
                    // Creating the callback with this as receiver makes the page re-render after
                    // each name change.
                    nameContent.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.Name = value; }));
                    nameContent.CloseComponent();
                }));
                formContent.CloseComponent();

                formContent.OpenComponent<EditorWithLabelFor<string>>(18);
                formContent.AddComponentParameter(19, "For", (Expression<Func<string>>)(() => Model.Email));
                formContent.AddComponentParameter(20, "Class", "mt-3");
                formContent.AddComponentParameter(21, "ChildContent", (RenderFragment)(emailContent =>
                {
                    emailContent.OpenComponent<EOEmailAdressEditor>(22);
                    // The editor reports a whole address object, and OnEmailChanged keeps both it
                    // and its Email string.
                    emailContent.AddComponentParameter(23, "EmailChanged", EventCallback.Factory.Create<OrgEmailAddress>(this, OnEmailChanged));
                    emailContent.AddComponentParameter(24, "Email", _emailAddress);
                    emailContent.AddComponentParameter(25, "OrgItemId", OrgItemId);
                    emailContent.AddComponentParameter(26, "ShowOnlyMosDomains", true);
                    emailContent.CloseComponent();
                }));
                formContent.CloseComponent();

                formContent.OpenComponent<EditorWithLabelFor<List<string>>>(28);
                formContent.AddComponentParameter(29, "For", (Expression<Func<List<string>>>)(() => Model.ManagedBy));
                formContent.AddComponentParameter(30, "Class", "mt-3");
                formContent.AddComponentParameter(31, "ChildContent", (RenderFragment)(managerContent =>
                {
                    managerContent.OpenComponent<EOAccountSelector>(32);
                    managerContent.AddComponentParameter(33, "OrgItemId", OrgItemId);
                    managerContent.AddComponentParameter(34, "Options", SelectManagerOptions);
                    managerContent.AddComponentParameter(35, "MailboxesOnly", true);
                    managerContent.AddComponentParameter(36, "Multiple", true);
                    // OnSelectedAccountsChanged reads _managerSelection, so it relies on
                    // SelectedAccountsChanged having stored the new selection first.
                    managerContent.AddComponentParameter(37, "OnChanged", EventCallback.Factory.Create(this, OnSelectedAccountsChanged));
                    managerContent.AddComponentParameter(38, "Class", "mb-3");
                    managerContent.AddComponentParameter(39, "SelectedAccounts", _managerSelection);
                    managerContent.AddComponentParameter(40, "SelectedAccountsChanged", EventCallback.Factory.Create<EOAccount[]>(this, value => { _managerSelection = value; }));
                    // The captured reference is what OnInitializedAsync checks before calling
                    // Reload.
                    managerContent.AddComponentReferenceCapture(41, value => _managerSelector = (EOAccountSelector)value);
                    managerContent.CloseComponent();
                }));
                formContent.CloseComponent();

                formContent.OpenComponent<Button>(43);
                formContent.AddComponentParameter(44, "Access", (AuthAccessType?)AuthAccessType.Write);
                formContent.AddComponentParameter(45, "Type", ButtonType.Submit);
                formContent.AddComponentParameter(46, "Style", ButtonStyle.Primary);
                formContent.AddComponentParameter(47, "IconClass", "fas fa-check");
                formContent.AddComponentParameter(48, "IsLoading", _isLoading);
                formContent.AddAttribute(49, "ChildContent", (RenderFragment)(buttonContent =>
                {
                    buttonContent.AddContent(50, LocalizationHelper.Localize(this, "Save"));
                }));
                formContent.CloseComponent();
            }));
            // SaveSubmit calls Validate on this captured form, which is only set once the page has
            // rendered.
            pageContent.AddComponentReferenceCapture(51, value => _form = (EditForm)value);
            pageContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Reload runs only if the selector reference has already been captured during
            // rendering; otherwise the branch is skipped and loading still ends.
            if (_managerSelector is not null)
            {
                await _managerSelector.Reload(SelectManagerOptions);
            }

            _isLoading = false;
            StateHasChanged();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        
        await base.OnInitializedAsync();
    }

    private void OnEmailChanged(OrgEmailAddress emailAddress)
    {
        _emailAddress = emailAddress;
        Model.Email = emailAddress.Email;
    }

    private void OnSelectedAccountsChanged()
    {
        Model.ManagedBy = _managerSelection.Any()
            ? _managerSelection.Select(item => item.Id ?? string.Empty).ToList()
            : null;
    }

    private async Task SaveSubmit()
    {
        // Because the handler is async and invoked through an EventCallback, the page renders
        // after the first await, so the spinner and the button's loading state show during
        // validation and the save.
        _isLoading = true;
        
        try
        {
            // A half-filled address is turned into a missing one so validation reports it; for
            // example, account "sales" with an empty domain sets Model.Email to null.
            if (string.IsNullOrWhiteSpace(_emailAddress.AccountName) || string.IsNullOrWhiteSpace(_emailAddress.DomainName))
            {
                Model.Email = null;
            }

            // The create call, toast and navigation happen only when validation passes; a failed
            // validation just falls through to finally.
            if (await _form.Validate())
            {
                await ExchangeOnlineDistributionListsController.CreateDistributionGroup(OrgItemId, Model);
                await JsHelper.ToastSuccess(Js);
                
                // The group's email becomes the name query parameter that the general settings
                // page receives.
                var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoDlistsGeneralSettings, packageId: PackageId, orgItemId: OrgItemId, queryParams: new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_EoDistributionGroup_Name, Model.Email }
                });
                NavigationManager.NavigateTo(url);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Runs on success, on failed validation and after an exception, so the button is
            // re-enabled in each case; the EventCallback re-renders the page once the handler
            // completes.
            _isLoading = false;
        }
    }
}

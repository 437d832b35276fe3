/*
 * Blazor page that shows and edits which groups a distribution list or mail-enabled security group
 * belongs to. On initialization it loads the current memberships into two lists, keeps one
 * unchanged as the baseline, and lets the account picker replace the other through
 * AccountsChanged. It also loads the group itself to show its display name and pass it to the
 * picker as an excluded account. On a valid submit, HandleSubmit compares the edited list with the
 * baseline by case-insensitive primary email address, sends the groups to add and to remove, and
 * then makes the edited list the new baseline.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.Components;

[Authorize]
[Route("/organizations/exchange-online/distribution-lists/member-of")]
[Route("/organizations/exchange-online/mail-enabled-security-groups/member-of")]
[Layout(typeof(MainLayout))]
public class MemberOfTab : ComponentBase
{
    private bool _isLoading;
    private bool _isSaveLoading;

    private SubmitButtonsPanel? _buttonsPanel;

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "name")]
    public string? Name { get; set; }

    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;

    [Inject] private IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; } = default!;
    [Inject] private IExchangeOnlineAccountController AccountController { get; set; } = default!;
    [Inject] private IconsService I { get; set; } = default!;

    /// <summary>
    /// Both routes render this page, so the URL decides which control it is. A URI path containing
    /// "distribution-lists" selects the distribution-list control; any other URI selects the
    /// mail-enabled security group control.
    /// </summary>
    private Control PageControl => new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists")
        ? Control.SpaceExchangeServer_EoDlistMemberof
        : Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsMemberof;

    /// <summary>
    /// Uses the same URL test as PageControl but picks the list-level control; it gates the page
    /// with View access and is the target of the save-and-exit redirect.
    /// </summary>
    private Control AccessControl => new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists")
        ? Control.SpaceExchangeServer_EoDlists
        : Control.SpaceExchangeServer_EoMailEnabledSecurityGroups;
    
    private List<EOAccount> Model { get; set; } = new();
    private List<EOAccount> NewModel { get; set; } = new();
    /// <summary>
    /// Stays empty if the group lookup returns null or fails, and the heading is then left out of
    /// the render.
    /// </summary>
    private string DisplayName = string.Empty;
    
    /// <summary>
    /// The picker offers both distribution lists and mail-enabled security groups, whichever route
    /// opened the page.
    /// </summary>
    private EOAccountOptions GroupsOptions { get; set; } = new()
    {
        DistributionLists = true,
        MailEnabledSecurityGroups = true   
    };

    /// <summary>
    /// Only serves as the EditForm model; HandleSubmit builds its own update object for the
    /// request.
    /// </summary>
    private EODistributionGroupMemberOfUpdate UpdateModel { get; set; } = new();

    /// <summary>
    /// After loading, holds the group being edited and is passed to the picker as ExcludeAccounts.
    /// </summary>
    private List<EOAccount> _excludeAccounts = new List<EOAccount>();

    /// <summary>
    /// Set only after both loads succeed, so the picker first renders with the loaded list and
    /// exclusions; if loading throws, it stays false and the picker is not shown.
    /// </summary>
    private bool _loadOptions;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals so the renderer can match elements between
        // renders; keep them unique and stable when editing this tree.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", PageControl);
        // The page spinner follows the save state, not the initial load, which has its own spinner
        // inside the panel.
        builder.AddComponentParameter(2, "ShowSpinner", _isSaveLoading);
        builder.AddComponentParameter(3, "AccessControl", AccessControl);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            if (!string.IsNullOrEmpty(DisplayName))
            {
                content.OpenElement(6, "h1");
                content.AddAttribute(7, "class", "mb-3");
                content.OpenElement(8, "strong");
                content.AddContent(9, DisplayName);
                content.CloseElement();
                content.CloseElement();
            }

            content.OpenComponent<DListTabs>(10);
            content.AddComponentParameter(11, "ActiveTab", DistributionListViewTab.MemberOf);
            content.AddComponentParameter(12, "OrgItemId", OrgItemId);
            content.AddComponentParameter(13, "PackageId", PackageId);
            content.AddComponentParameter(14, "Name", Name);
            content.CloseComponent();
            content.AddMarkupContent(15, "\r\n    ");

            content.OpenComponent<CollapsedPanel>(16);
            content.AddAttribute(17, "Header", (RenderFragment)(header =>
            {
                header.AddContent(18, LocalizationHelper.Localize(this, "Group"));
            }));
            content.AddAttribute(19, "Body", (RenderFragment)(body =>
            {
                if (_isLoading)
                {
                    body.OpenComponent<Spinner>(20);
                    body.AddComponentParameter(21, "DisplayLabel", true);
                    body.CloseComponent();
                }

                // The picker gets NewModel; the callback replaces NewModel with the picker's list,
                // and because it is created with this, the page re-renders after each change.
                if (_loadOptions)
                {
                    body.OpenComponent<EOAccountList>(22);
                    body.AddComponentParameter(23, "ExcludeAccounts", _excludeAccounts);
                    body.AddComponentParameter(24, "Options", GroupsOptions);
                    body.AddComponentParameter(25, "OrgItemId", OrgItemId);
                    body.AddComponentParameter(26, "Accounts", NewModel);
                    body.AddComponentParameter(27, "AccountsChanged",
                        EventCallback.Factory.Create<List<EOAccount>>(this, value => { NewModel = value; }));
                    body.CloseComponent();
                }
            }));
            content.CloseComponent();
            content.AddMarkupContent(28, "\r\n    ");

            content.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(29);
            content.AddComponentParameter(30, "Model", UpdateModel);
            content.AddComponentParameter(31, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The form only holds the button panel; either button submits the form and runs
            // HandleSubmit through OnValidSubmit.
            content.AddAttribute(32, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<SubmitButtonsPanel>(33);
                form.AddComponentParameter(34, "ShowSaveButton", true);
                form.AddComponentParameter(35, "ShowSaveAndExitButton", true);
                // On the first render the panel reference is not captured yet, but _isSaveLoading
                // is false, so the && stops before _buttonsPanel is read.
                form.AddComponentParameter(36, "IsSaveAndExitLoading", _isSaveLoading && _buttonsPanel!.IsSaveAndExitSubmit);
                form.AddComponentParameter(37, "IsSaveLoading", _isSaveLoading && !_buttonsPanel!.IsSaveAndExitSubmit);
                // Keeps the panel instance so HandleSubmit and later renders can read which button
                // started the submit.
                form.AddComponentReferenceCapture(38, value => _buttonsPanel = (SubmitButtonsPanel)value);
                form.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            // A missing name query parameter is sent as an empty string.
            var members = await ExchangeOnlineDistributionListsController.GetDistributionGroupMemberOf(OrgItemId, Name ?? string.Empty);
            if (members != null)
            {
                // Model and NewModel get separate lists. Edits to NewModel then leave Model
                // unchanged as the loaded or last saved state that HandleSubmit compares against.
                Model = members.ToList();
                NewModel = members.ToList();
            }
            
            // The group itself is fetched for its display name and so that it can be excluded from
            // the picker.
            var distributionGroup = await ExchangeOnlineDistributionListsController.GetDistributionGroup(OrgItemId, Name ?? string.Empty);
            DisplayName = distributionGroup?.DisplayName ?? string.Empty;
            
            if (distributionGroup != null)
                _excludeAccounts.Add(distributionGroup);

            _loadOptions = true;
            // Renders the heading and picker as soon as the data is in, before the method returns.
            StateHasChanged();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Runs on success and failure, so the load spinner never stays on after an error.
            _isLoading = false;
        }
        await base.OnInitializedAsync();
    }
    
    private EOAccountOptions GetGroupsOptions(bool distributionGroupEnabled, bool mailboxesEnabled)
    {
        return new()
        {
            DistributionLists = distributionGroupEnabled,
            Mailboxes = mailboxesEnabled,
            MailEnabledSecurityGroups = true
        };
    }
    
    private async Task HandleSubmit()
    {
        _isSaveLoading = true;
        try
        {
            // Each side keeps items whose lowercased email matches nothing on the other side.
            // Example: baseline a@x, b@x and edited A@X, c@x give add c@x and remove b@x. Accounts
            // with a null email compare equal to each other, so they are neither added nor
            // removed.
            var updateModel = new EODistributionGroupMemberOfUpdate
            {
                GroupsToAdd = NewModel.Where(x => Model.All(z => z.PrimaryEmailAddress?.ToLowerInvariant() != x.PrimaryEmailAddress?.ToLowerInvariant())).ToList(),
                GroupsToRemove = Model.Where(x => NewModel.All(z => z.PrimaryEmailAddress?.ToLowerInvariant() != x.PrimaryEmailAddress?.ToLowerInvariant())).ToList()
            };
            
            await ExchangeOnlineDistributionListsController.SetDistributionGroupMemberOf(OrgItemId, Name ?? string.Empty, updateModel);
            // The baseline moves only after the request succeeds; on failure Model is unchanged,
            // so the next submit sends the same difference again.
            Model = NewModel.ToList();
            
            await JsHelper.ToastSuccess(Js);

            // Save-and-exit returns to the list page for the same package and organization item; a
            // plain save stays on this page.
            if (_buttonsPanel!.IsSaveAndExitSubmit)
            {
                var url = UrlInfo.BuildUrl(AccessControl, packageId: PackageId, orgItemId: OrgItemId);
                NavigationManager.NavigateTo(url);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Cleared on both success and failure so the buttons and page spinner become usable
            // again.
            _isSaveLoading = false;
        }
    }
}

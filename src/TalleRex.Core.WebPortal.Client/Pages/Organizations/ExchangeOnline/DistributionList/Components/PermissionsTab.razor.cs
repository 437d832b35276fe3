/*
 * Permissions tab for an Exchange Online distribution list or mail-enabled security group,
 * identified by orgItemId and name from the query string. On initialization it loads the group's
 * display name and its permission model from the distribution-lists controller, then sets which
 * account kinds each picker offers. While the model is null a spinner replaces the form. The form
 * edits the SendAs and SendOnBehalf lists on the model, and a valid submit sends the whole model
 * back, then navigates to the group list when save-and-exit was used. Which control constants
 * apply depends on whether the URL path contains "distribution-lists".
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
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
using TalleRex.Core.WebPortal.Shared.Url;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.Components;

/// <summary>
/// Both routes render this same component; the page tells them apart only by the URL path test in
/// PageControl and AccessControl.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/distribution-lists/permissions")]
[Route("/organizations/exchange-online/mail-enabled-security-groups/permissions")]
public class PermissionsTab : ComponentBase
{
    #region Routing

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    #endregion

    #region Query Strings

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Identifies the group for every controller call; a null value is replaced by an empty string
    /// at each call site.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "name")]
    public string Name { get; set; }

    #endregion

    #region Injects

    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    private IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; }
    [Inject]
    private IExchangeOnlineAccountController AccountController { get; set; }
    [Inject]
    private IconsService I { get; set; }

    #endregion

    #region Fields

    private EOAccountList _refSendAs;
    /// <summary>
    /// Starts empty, so the heading stays hidden until a lookup returns a non-empty display name,
    /// and it stays hidden if the lookup throws or returns null.
    /// </summary>
    private string _displayName = string.Empty;
    /// <summary>
    /// Drives the container spinner during a save only; the initial load is signalled by Model
    /// being null instead.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Initializers give non-null options in case OnInitializedAsync throws before it replaces
    /// them.
    /// </summary>
    private EOAccountOptions SendAsPermissionOptions { get; set; } = new EOAccountOptions();
    private EOAccountOptions SendOnBehalfOptions { get; set; } = new EOAccountOptions();
    #endregion

    #region Vars

    /// <summary>
    /// Null until GetDistributionGroupPermissions returns; if loading throws, it stays null and the
    /// spinner never goes away.
    /// </summary>
    private EODistributionGroupPermissions Model { get; set; }

    /// <summary>
    /// Re-parsed from NavigationManager.Uri on every access. Any path without "distribution-lists"
    /// maps to the security-group constant: for example, ".../distribution-lists/permissions" gives
    /// EoDlistPermissions, while ".../mail-enabled-security-groups/permissions" gives
    /// EoMailEnabledSecurityGroupsPermissions.
    /// </summary>
    private Control PageControl
    {
        get
        {
            return !new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists") 
                ? 
                Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsPermissions
                :
                Control.SpaceExchangeServer_EoDlistPermissions;
        }
    }

    /// <summary>
    /// Uses the same path test as PageControl; the result is passed to the container together with
    /// View access and also serves as the redirect target after save-and-exit.
    /// </summary>
    private Control AccessControl
    {
        get
        {
            return !new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists")
                ?
                 Control.SpaceExchangeServer_EoMailEnabledSecurityGroups
                :
                Control.SpaceExchangeServer_EoDlists;
        }
    }
    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", PageControl);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", AccessControl);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        // ChildContent is added as a RenderFragment built from BuildPageContent, so the page
        // content renders inside the container.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrEmpty(_displayName))
        {
            builder.OpenElement(0, "h1");
            builder.AddAttribute(1, "class", "mb-3");
            builder.OpenElement(2, "strong");
            builder.AddContent(3, _displayName);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<DListTabs>(4);
        builder.AddComponentParameter(5, "ActiveTab", DistributionListViewTab.Permissions);
        builder.AddComponentParameter(6, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(7, "PackageId", PackageId);
        builder.AddComponentParameter(8, "Name", Name);
        builder.CloseComponent();

        // Returns early so the form is never built against a null Model; the heading and tabs
        // above still render.
        if (Model == null)
        {
            builder.OpenComponent<Spinner>(9);
            builder.AddComponentParameter(10, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<PortalEditForm>(11);
        builder.AddComponentParameter(12, "Model", Model);
        // Passing this as the receiver makes the component re-render after SaveSubmit finishes,
        // which is what clears the spinner once _isLoading is reset. The EditContext argument is
        // not used by SaveSubmit.
        builder.AddComponentParameter(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveSubmit));
        // The form's EditContext is ignored; every render supplies BuildFormContent as the
        // fragment.
        builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Outer sequence numbers are spaced 0, 4 and 8 per block. The pickers' numbers restart at
        // 0 because each picker is built in its own nested fragment.
        builder.OpenComponent<EditorWithLabelFor<List<EOAccount>>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<List<EOAccount>>>)(() => Model.SendAs));
        builder.AddComponentParameter(2, "Class", "mt-3");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<EOAccountList>(0);
            editor.AddComponentParameter(1, "Options", SendAsPermissionOptions);
            editor.AddComponentParameter(2, "OrgItemId", OrgItemId);
            editor.AddComponentParameter(3, "Accounts", Model.SendAs);
            // Replaces Model.SendAs with the list the picker reports, so the submitted model holds
            // the picker's latest value.
            editor.AddComponentParameter(4, "AccountsChanged", EventCallback.Factory.Create<List<EOAccount>>(this, value => Model.SendAs = value));
            editor.AddComponentReferenceCapture(5, reference => _refSendAs = (EOAccountList)reference);
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<List<EOAccount>>>(4);
        builder.AddComponentParameter(5, "For", (Expression<Func<List<EOAccount>>>)(() => Model.SendOnBehalf));
        builder.AddComponentParameter(6, "Class", "mt-3");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<EOAccountList>(0);
            editor.AddComponentParameter(1, "Options", SendOnBehalfOptions);
            editor.AddComponentParameter(2, "OrgItemId", OrgItemId);
            editor.AddComponentParameter(3, "Accounts", Model.SendOnBehalf);
            editor.AddComponentParameter(4, "AccountsChanged", EventCallback.Factory.Create<List<EOAccount>>(this, value => Model.SendOnBehalf = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        // The reference is captured so SaveSubmit can tell whether the save-and-exit button
        // triggered the submit.
        builder.OpenComponent<SubmitButtonsPanel>(8);
        builder.AddComponentParameter(9, "ShowSaveButton", true);
        builder.AddComponentParameter(10, "ShowSaveAndExitButton", true);
        builder.AddComponentReferenceCapture(11, reference => _buttonsPanel = (SubmitButtonsPanel)reference);
        builder.CloseComponent();
    }

    #endregion

    /// <summary>
    /// Steps run in order: fetch the group, set the picker options, then fetch the permissions. An
    /// exception skips every later step and shows a toast. For example, if GetDistributionGroup
    /// throws, both option sets keep their initializer values and Model stays null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var dl = await ExchangeOnlineDistributionListsController.GetDistributionGroup(OrgItemId, Name ?? string.Empty);
            _displayName = dl?.DisplayName ?? string.Empty;
            // SendAs offers mailboxes only, while SendOnBehalf offers both distribution lists and
            // mailboxes.
            SendAsPermissionOptions = GetSendAsPermissionOptions(false, true);
            SendOnBehalfOptions = GetSendOnBehalfOptions(true, true);
            Model = await ExchangeOnlineDistributionListsController.GetDistributionGroupPermissions(OrgItemId, Name ?? string.Empty);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Builds exactly the same options as GetSendOnBehalfOptions; only the arguments passed differ
    /// between the two call sites.
    /// </summary>
    private EOAccountOptions GetSendAsPermissionOptions(bool distributionGroupEnabled, bool mailboxesEnabled) =>
        new EOAccountOptions { DistributionLists = distributionGroupEnabled, Mailboxes = mailboxesEnabled};
    
    private EOAccountOptions GetSendOnBehalfOptions(bool distributionGroupEnabled, bool mailboxesEnabled) =>
        new EOAccountOptions { DistributionLists = distributionGroupEnabled, Mailboxes = mailboxesEnabled};

    private SubmitButtonsPanel _buttonsPanel;

    /// <summary>
    /// Sets _isLoading before the first await so the spinner shows during the save, and the finally
    /// block clears it whether the save succeeds or fails. An exception skips both the success
    /// toast and the navigation.
    /// </summary>
    private async Task SaveSubmit()
    {
        _isLoading = true;

        try
        {
            await ExchangeOnlineDistributionListsController.SetDistributionGroupPermissions(OrgItemId, Name ?? string.Empty, Model);
            await JsHelper.ToastSuccess(Js);

            // _buttonsPanel is set by the reference capture in BuildFormContent, which renders
            // only once Model is non-null, so it exists by the time a submit can happen.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                // Redirects to the list page tied to AccessControl, keeping the current package
                // and org item ids.
                var url = UrlInfo.BuildUrl(AccessControl, null, PackageId, OrgItemId);
                NavigationManager.NavigateTo(url);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }
}

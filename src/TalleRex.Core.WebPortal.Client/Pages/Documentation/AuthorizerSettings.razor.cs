/*
 * A Blazor page that edits the authorizer settings of the user whose id comes from the menu
 * defaults. Loading checks the selected user's role, fetches the settings and decides whether the
 * current user may override them. After that it loads peer groups for a dropdown. Submitting saves
 * the model and then either navigates to the privileged access management page or keeps the saved
 * copy and shows a success toast. Private flags record the loading, access-denied and failure
 * states of the page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/authorizer-settings")]
public partial class AuthorizerSettings : ControlBase<DocAuthorizerSettingsUi>
{
    /// <summary>
    /// Set from the submit button that was pressed and cleared in HandleSubmit's finally block,
    /// whether the save succeeds or fails.
    /// </summary>
    private bool _isSaveAndExitLoading;
    private bool _isSaveLoading;
    private bool _accessDenied;
    private bool _loadFailed;
    private bool _isLoadingPeers;
    private IReadOnlyList<DropdownSelectorGroup<int>> _peerGroups = Array.Empty<DropdownSelectorGroup<int>>();
    /// <summary>
    /// Read in HandleSubmit to tell which submit button was used, so it must be assigned before the
    /// first submit.
    /// </summary>
    private SubmitButtonsPanel _submitButtonsPanel = null!;

    [Inject] public IDocumentationPoliciesController PoliciesController { get; set; } = null!;
    [Inject] public IDocController DocController { get; set; } = null!;
    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public MenuSingleton Menu { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;

    protected override Task OnInitializedAsync()
    {
        return LoadAsync();
    }

    private async Task LoadAsync()
    {
        IsLoading = true;
        _accessDenied = false;
        _loadFailed = false;
        // Renders the loading state before the first await.
        StateHasChanged();

        try
        {
            var defaults = await Menu.Defaults.Value;
            // A missing user id becomes 0, which the next check treats as a load failure.
            UserId = defaults.UserId ?? 0;

            if (UserId <= 0)
            {
                _loadFailed = true;
                return;
            }

            var selectedUser = await UsersController.GetUserInfo(UserId);

            // The role check runs before the settings are fetched, so a denied user never requests
            // them.
            if (!await HasAccessToAuthorizerSettingsByRoleAsync(selectedUser))
            {
                _accessDenied = true;
                return;
            }

            Model = await PoliciesController.GetAuthorizerSettings(UserId);

            var currentUser = await AuthStateProvider.GetCurrentUser();
            // Non-peers can always override. For a peer, the edit-access call is made and decides
            // the result, and because of short-circuiting that call happens only for peers.
            Model.OverrideEnabled = !currentUser.IsPeer || await UsersController.HasPeerEditAccessToAuthorizerSettings();
        }
        catch (Exception _)
        {
            _loadFailed = true;
        }
        finally
        {
            // Runs on the early returns too, so IsLoading is cleared on every path.
            IsLoading = false;
        }

        // Peers load only after a successful load, and after IsLoading has already been cleared.
        if (_loadFailed || _accessDenied)
        {
            return;
        }

        await LoadPeersAsync();
    }

    private async Task LoadPeersAsync()
    {
        _isLoadingPeers = true;
        StateHasChanged();

        try
        {
            var groupedPeers = await DocController.GetGroupedAncestorsPeersTags(UserId);

            // Keys that don't parse as integers are dropped, and groups left with no items are
            // removed. For example, keys "12" and "abc" give one item with value 12. A failure
            // here leaves the previous _peerGroups in place, which is empty at first.
            _peerGroups = groupedPeers
                .Select(group => new DropdownSelectorGroup<int>(
                    group.GroupName,
                    group.Items
                        .Where(item => int.TryParse(item.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                        .Select(item => new DropdownSelectorItem<int>(int.Parse(item.Key, CultureInfo.InvariantCulture), item.Value))
                        .ToArray()))
                .Where(group => group.Items.Count > 0)
                .ToArray();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isLoadingPeers = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // The save-and-exit choice is captured before the save call and used once it returns.
        var saveAndExit = _submitButtonsPanel.IsSaveAndExitSubmit;
        _isSaveLoading = _submitButtonsPanel.IsSaveSubmit;
        _isSaveAndExitLoading = saveAndExit;

        try
        {
            var savedModel = await PoliciesController.SaveAuthorizerSettings(UserId, Model);

            if (saveAndExit)
            {
                await Redirect();
                return;
            }

            // The saved copy's OverrideEnabled is replaced by the value decided at load time.
            savedModel.OverrideEnabled = Model.OverrideEnabled;
            Model = savedModel;
            await JsHelper.ToastSuccess(Js, this.Localize("Success_Saved"));
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    private async Task Redirect()
    {
        var currentUser = await AuthStateProvider.GetCurrentUser();
        // Navigates using the current user's EffectiveUserId, not the page's UserId.
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.DocumentationPrivilegedAccessManagement_Index, currentUser.EffectiveUserId));
    }

    private async Task<bool> HasAccessToAuthorizerSettingsByRoleAsync(UserUi selectedUser)
    {
        // A null user or a null role means no access.
        if (selectedUser?.Role is null)
        {
            return false;
        }

        // OrganizationAdmin is always allowed. The Peer role is allowed when the selected user's
        // IsPeer is false, and otherwise only if the peer access call returns true. Every other
        // role is denied.
        return selectedUser.Role switch
        {
            UserRoleUi.OrganizationAdmin => true,
            UserRoleUi.Peer => !selectedUser.IsPeer || await UsersController.HasPeerAccessToAuthorizerSettings(),
            _ => false
        };
    }
}

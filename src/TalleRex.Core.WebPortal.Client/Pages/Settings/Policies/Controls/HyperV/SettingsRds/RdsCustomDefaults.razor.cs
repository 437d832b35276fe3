/*
 * Blazor page for editing a user's RDS custom default settings, held as a dictionary keyed by
 * setting code. On initialization it first checks access. If access is denied it redirects to the
 * RDS policy tab; otherwise it loads the dictionary from the policies controller. Rendering always
 * starts with the tab strip, followed by either a spinner or an edit form. Submitting the form
 * saves the dictionary and replaces it with the one the server returns.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV.SettingsRds;

public class RdsCustomDefaults : ComponentBase
{

    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] public IRdsPoliciesController RdsPoliciesController { get; set; } = null!;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; }
    [Inject] private IUsersController UsersController { get; set; }
    [Parameter] public int UserId { get; set; }


    /// <summary>
    /// Null until loading succeeds; it stays null if loading fails, and submit does nothing while
    /// it is null.
    /// </summary>
    private IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>? _model = null;
    /// <summary>
    /// Chooses between the spinner and the form in BuildRenderTree.
    /// </summary>
    private bool _isLoading = false;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Set before the access check, so if the method returns early to redirect, the flag stays
        // true and only the spinner renders.
        _isLoading = true;

        if (!await RdsCustomDefaultsAvailability.IsAvailable(AuthStateProvider, UsersController, UserId))
        {
            NavigationManager.NavigateTo(RdsTabs.GetUrl(UserId, "SettingsRdsPolicy", Tabs.RdsPolicy.ToString()));
            return;
        }

        try
        {
            // On failure the exception is shown as a toast and the finally block still clears the
            // loading flag.
            _model = await RdsPoliciesController.GetRdsCustomDefaultsSettings(UserId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }

    }

    private async Task HandleSubmit()
    {
        try
        {
            if (_model != null)
            {
                // Blazor re-renders at the first await of an event handler, so the form is swapped
                // for the spinner while the save runs.
                _isLoading = true;
                // The returned dictionary replaces the edited one, so the form re-renders with
                // whatever the server stored.
                _model = await RdsPoliciesController.SaveRdsCustomDefaultsSettings(UserId, _model);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private void NavigateToPoliciesList()
    {
        // User id 1 returns to the user account policy settings index; any other id returns to the
        // home index, both built with the same id.
        string targetUrl = UserId == 1
            ? UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index, UserId)
            : UrlInfo.BuildUrl(Control.Home_Index, UserId);
        NavigationManager.NavigateTo(targetUrl);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diffing can match frames between
        // renders.
        builder.OpenComponent<RdsTabs>(0);
        builder.AddAttribute(1, "ActiveTab", Tabs.RdsCustomDefaults);
        builder.AddAttribute(2, "UserId", UserId);
        builder.CloseComponent();

        if (!_isLoading)
        {
            builder.OpenComponent<EditForm>(3);
            builder.AddAttribute(4, "Model", (object?)_model);
            builder.AddAttribute(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmit)));
            // The fragment ignores the supplied edit context and binds ClientSettings to the same
            // dictionary the form validates.
            builder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<ClientSettings>(7);
                formBuilder.AddAttribute(8, "Model", _model);
                formBuilder.AddAttribute(9, "IsDisabledOptionsVisible", true);
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<SubmitButtonsPanel>(10);
                formBuilder.AddAttribute(11, "OnCancelAndExitClick", EventCallback.Factory.Create(this, new Action(NavigateToPoliciesList)));
                formBuilder.AddAttribute(12, "IsSaveLoading", _isLoading);
                formBuilder.AddAttribute(13, "ShowSaveAndExitButton", true);
                formBuilder.AddAttribute(14, "ShowCancelAndExitButton", true);
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Spinner>(15);
        builder.CloseComponent();
    }
}

public static class RdsCustomDefaultsAvailability
{
    /// <summary>
    /// Returns true only when the signed-in user and the user with the given id are both
    /// administrators; the user lookup is skipped when the signed-in user is not one.
    /// </summary>
    public static async Task<bool> IsAvailable(AuthStateProvider authStateProvider, IUsersController usersController, int userId)
    {
        AuthUser authUser = await authStateProvider.GetCurrentUser();
        if (authUser.Role != UserRoleUi.Administrator) return false;

        UserUi? user = await usersController.GetUserInfo(userId);
        // A null result from the lookup compares unequal, so a missing user yields false.
        return user?.Role == UserRoleUi.Administrator;
    }
}

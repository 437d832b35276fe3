/*
 * Code-behind for a Blazor page that shows the hosting spaces of the user given by UserId. Setup
 * is deferred until after rendering. OnParametersSet flags a change of UserId, and
 * OnAfterRenderAsync then runs InitializeAsync once a UserId is present. InitializeAsync loads the
 * signed-in user and the requested user, then sets the visibility flags. Static helpers map a
 * package status to CSS classes and icons, and other helpers build popovers and navigation links.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingSpaces;

public partial class HostingSpaceList : ComponentBase
{
    [Inject] public IPackageController PackageController { get; set; }
    [Inject] public AuthStateProvider AuthStateProvider { get; set; }
    [Inject] public IUsersController UsersController { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public IJSRuntime Js { get; set; }

    [Parameter]
    public int? UserId { get; set; }

    private bool _isServerNameVisible;
    private bool _isCreateHostingSpaceButtonVisible;
    private bool _isInitialized;

    private int? _initializedUserId;

    private UserUi? _selectedUser;

    private async Task<PackageDetailsUi[]> LoadData()
    {
        // Requires UserId to be set, since Value throws on null.
        return await PackageController.GetMyPackages(UserId.Value);
    }

    protected override void OnParametersSet()
    {
        // Compares against the last successfully initialized id, so a failed initialization for
        // the same id is retried on the next parameter set.
        if (_initializedUserId != UserId)
            _needsInitialization = true;

        base.OnParametersSet();
    }

    private bool _needsInitialization = true;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_needsInitialization)
        {
            // Without a UserId the flag stays set, so a later render that has one still
            // initializes.
            if (UserId.HasValue)
            {
                // Cleared before awaiting so that renders happening during the await do not start
                // a second initialization.
                _needsInitialization = false;
                await InitializeAsync();
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task InitializeAsync()
    {
        try
        {
            // Captured so results fetched for an id that has since been replaced are discarded
            // after the awaits; OnParametersSet has already flagged the new id for initialization.
            var requestedUserId = UserId;
            var currentUser = await AuthStateProvider.GetCurrentUser();
            var actualUserInfo = await UsersController.GetUserInfo(requestedUserId);
            if (requestedUserId != UserId)
                return;
            _selectedUser = actualUserInfo;

            _isServerNameVisible = currentUser.Role == UserRoleUi.Administrator;
            // For example, an administrator viewing customer 5 while their effective user is 1
            // sees the button, but nobody sees it on their own or an administrator's list.
            _isCreateHostingSpaceButtonVisible = actualUserInfo.Role != UserRoleUi.Administrator && actualUserInfo.UserId != currentUser.EffectiveUserId;

            _initializedUserId = UserId;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs on success, error or discarded result so the page always leaves its loading
            // state; the explicit StateHasChanged is needed because OnAfterRenderAsync does not
            // trigger another render by itself.
            _isInitialized = true;
            StateHasChanged();
        }
    }

    private string BuildSpaceHomeLink(int packageId)
    {
        return UrlInfo.BuildUrl(Control.SpaceHome_Index, userId: UserId, packageId: packageId);
    }

    private static string StatusClass(PackageStatusUi status)
    {
        // Any status not listed falls back to the accent style.
        return status switch
        {
            PackageStatusUi.Active => "hosting-space-state hosting-space-state--enabled",
            PackageStatusUi.Suspended => "hosting-space-state hosting-space-state--warning",
            PackageStatusUi.Cancelled => "hosting-space-state hosting-space-state--danger",
            _ => "hosting-space-state hosting-space-state--accent"
        };
    }

    private static string StatusIcon(PackageStatusUi status)
    {
        return status switch
        {
            PackageStatusUi.Active => "brilalin-check",
            PackageStatusUi.Suspended => "brilalin-attention",
            PackageStatusUi.Cancelled => "brilalin-cross",
            _ => "brilalin-info-circle"
        };
    }

    private static IconWithPopoverModel GetStatusIconWithPopover(string comments)
    {
        // Splits on both Environment.NewLine and a bare "\n" so that either line ending yields one
        // popover message per line; null comments give null messages.
        var messages = comments?.Split(new[] {Environment.NewLine, "\n"}, StringSplitOptions.None).Select(x => new PopoverMessageModel {Message = x}).ToArray();
        return IconWithPopoverHelper.GetIconWithMessages("far fa-comment-alt-lines", messages);
    }

    private IconWithPopoverModel GetMismatchIconWithPopover(PackageStatusUi spaceStatus)
    {
        // Expects initialization to have loaded the selected user with a status.
        var message = LocalizationHelper.LocalizeFormat<HostingSpaceList>(this, "StatusMismatchHint", _selectedUser!.Status!.Value.Localize(), spaceStatus.Localize());
        return IconWithPopoverHelper.GetIconWithMessages("brilalin-attention", [new PopoverMessageModel {Message = message}]);
    }

    private void CreateHostingSpaceClick()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserSpaces_CreateSpace, userId: UserId));
    }
}

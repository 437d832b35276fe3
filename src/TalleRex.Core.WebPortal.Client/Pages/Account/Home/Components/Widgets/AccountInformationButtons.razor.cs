/*
 * Renders a user account's action bar, with a suspend or activate button on the left and a gear
 * dropdown of links to the account summary, edit details, change password and delete pages. On
 * initialisation it reads the current user's suspension permission. After the first render it
 * passes the captured gear element to JavaScript to set up click-outside handling, and
 * DisposeAsync tears that down. Status button clicks are forwarded to the parent through
 * callbacks. StatusChangeInProgress and StatusChangeAction decide whether that button is disabled
 * and showing a spinner.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class AccountInformationButtons : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Created by InitMenuClickOutside on the first render; null before that and again after
    /// DisposeAsync has released it.
    /// </summary>
    private IJSObjectReference? _menuClickOutside;

    /// <summary>
    /// Filled by the element reference capture in BuildRenderTree, so it only holds a usable
    /// element once the first render has completed.
    /// </summary>
    private ElementReference _btnMenu;

    /// <summary>
    /// Set by DisposeAsync or when interop throws ObjectDisposedException, so a JS setup that
    /// finishes late can clean itself up instead of leaking.
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    /// Computed once in OnInitializedAsync, so a permission change while the component is mounted
    /// is not picked up.
    /// </summary>
    private bool _isAccountSuspensionButtonVisible;

    [Inject] private CommonJS CommonJs { get; set; } = null!;

    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
    
    [Parameter] public int UserId { get; set; }

    [Parameter] public UserStatusUi? Status { get; set; }
    
    [Parameter] public EventCallback OnShowActivateUserModal { get; set; }
    
    [Parameter] public EventCallback OnShowSuspendUserModal { get; set; }

    [Parameter] public EventCallback<UserStatusUi> OnChangeUserStatus { get; set; }
    
    [Parameter] public bool ShowViewAccountSummaryBtn { get; set; }
    
    [Parameter] public bool ShowEditDetailsBtn { get; set; } = true;
    
    [Parameter] public bool ShowChangePasswordBtn { get; set; } = true;
    
    [Parameter] public bool StatusChangeInProgress { get; set; }
    
    /// <summary>
    /// The status being moved to; a non-null value disables the status button and shows the spinner
    /// on the button whose target matches.
    /// </summary>
    [Parameter] public UserStatusUi? StatusChangeAction { get; set; }
    
    /// <summary>
    /// Also gates the suspend or activate button, together with the suspension permission.
    /// </summary>
    [Parameter] public bool ShowDeleteBtn { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var authUser = await AuthStateProvider.GetCurrentUser();

        // HasFlag requires Write among the granted flags; for example Read|Write gives true, while
        // Read alone gives false.
        _isAccountSuspensionButtonVisible = AuthHelper
            .GetPermission(authUser, PeerPerm.AccountSuspension)
            .HasFlag(RoleAccessTypeUi.Write);

        await base.OnInitializedAsync();
    }

    protected override async void OnAfterRender(bool firstRender)
    {
        try
        {
            if (_isDisposed)
            {
                return;
            }
        
            // Setup runs only on the first render, because that is when _btnMenu has first been
            // captured.
            if (firstRender)
            {
                _menuClickOutside = await CommonJs.InitMenuClickOutside(_btnMenu, true, null);
                // The component may be disposed while the JS call is awaited; running DisposeAsync
                // again now releases the object that has just been assigned.
                if (_isDisposed)
                {
                    await DisposeAsync();
                }
            }
        }
        catch (ObjectDisposedException)
        {
            // Treats the interop failing on a disposed runtime as disposal, so later renders skip
            // the setup.
            _isDisposed = true;
        }
        
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task ShowActivateUserModal() => await OnShowActivateUserModal.InvokeAsync();

    private async Task ShowSuspendUserModal() => await OnShowSuspendUserModal.InvokeAsync();

    private async Task ChangeUserStatus(UserStatusUi active) => await OnChangeUserStatus.InvokeAsync(active);

    /// <summary>
    /// Awaits the JS object's own dispose before releasing the reference, and clears the field so a
    /// second call, such as the one from OnAfterRender, does nothing.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _isDisposed = true;
        
        if (_menuClickOutside != null)
        {
            await _menuClickOutside.InvokeVoidAsync("dispose");
            await _menuClickOutside.DisposeAsync();
            _menuClickOutside = null;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "buttons");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "buttons__left-side");
        if (ShowDeleteBtn && _isAccountSuspensionButtonVisible)
        {
            // While any change is pending the button is disabled. If a change is in progress with
            // no known target, the visible button spins anyway; for example InProgress=true with
            // Action=null gives disabled=true and loading=true.
            var statusButtonDisabled = StatusChangeInProgress || StatusChangeAction.HasValue;
            var changeWithoutAction = StatusChangeInProgress && !StatusChangeAction.HasValue;

            // Any status other than Active, including null, shows the Activate button instead.
            if (Status == UserStatusUi.Active)
            {
                builder.OpenComponent<LinkButton>(4);
                builder.AddComponentParameter(5, "IconClass", "fas fa-pause fa-1x");
                builder.AddComponentParameter(6, "SpinnerIconClass", "fa-3x");
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, ShowSuspendUserModal));
                builder.AddComponentParameter(8, "Disabled", statusButtonDisabled);
                // Spins when suspension is the pending target; for example Action=Suspended with
                // InProgress=false gives disabled=true and loading=true.
                builder.AddComponentParameter(9, "IsLoading", StatusChangeAction == UserStatusUi.Suspended || changeWithoutAction);
                builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(11, "span");
                    content.AddContent(12, LocalizationHelper.Localize(this, "Suspend", null));
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<LinkButton>(13);
                builder.AddComponentParameter(14, "Class", "buttons-active");
                builder.AddComponentParameter(15, "IconClass", "fas fa-play fa-1x");
                builder.AddComponentParameter(16, "SpinnerIconClass", "fa-3x");
                builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, ShowActivateUserModal));
                builder.AddComponentParameter(18, "Disabled", statusButtonDisabled);
                // Mirrors the suspend case, spinning when Active is the pending target or when a
                // change has no target.
                builder.AddComponentParameter(19, "IsLoading", StatusChangeAction == UserStatusUi.Active || changeWithoutAction);
                builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(21, "span");
                    content.AddContent(22, LocalizationHelper.Localize(this, "Activate", null));
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
        }
        builder.CloseElement();

        // Sequence numbers are fixed per code location so the renderer's diff can match frames
        // across renders; new frames need their own unique constants.
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "w-settings-menu");
        // Supplies _btnMenu for the click-outside setup in OnAfterRender.
        builder.AddElementReferenceCapture(26, element => _btnMenu = element);
        builder.AddMarkupContent(27, "<div class=\"w-settings-menu__icon\"><i class=\"brilalin-gear\"></i></div>");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "w-settings-menu__dropdown w-dropdown-menu");
        // Stops clicks inside the dropdown from bubbling up to the gear element and its ancestors.
        builder.AddEventStopPropagationAttribute(30, "onclick", true);

        builder.OpenElement(31, "ul");
        builder.AddAttribute(32, "class", "w-settings-menu__dropdown-ul");

        if (ShowViewAccountSummaryBtn)
        {
            builder.OpenElement(33, "li");
            builder.AddAttribute(34, "class", "w-settings-menu__dropdown-li");
            builder.OpenComponent<LinkButton>(35);
            builder.AddComponentParameter(36, "IconClass", "brilalin-eye");
            // Each menu link's URL is built from its page key and UserId, so every entry targets
            // the user being shown rather than the signed-in user.
            builder.AddComponentParameter(37, "Url", UrlInfo.BuildUrl(Control.UserDetailsHome_SummaryLetter, UserId, null, null, null));
            builder.AddComponentParameter(38, "ChildContent", (RenderFragment)(content =>
                content.AddContent(39, LocalizationHelper.Localize(this, "ViewAccountSummary", null))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (ShowEditDetailsBtn)
        {
            builder.OpenElement(40, "li");
            builder.AddAttribute(41, "class", "w-settings-menu__dropdown-li");
            builder.OpenComponent<LinkButton>(42);
            builder.AddComponentParameter(43, "IconClass", "brilalin-pencil");
            builder.AddComponentParameter(44, "Url", UrlInfo.BuildUrl(Control.UserDetailsHome_EditDetails, UserId, null, null, null));
            builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(content =>
                content.AddContent(46, LocalizationHelper.Localize(this, "EditDetails", null))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (ShowChangePasswordBtn)
        {
            builder.OpenElement(47, "li");
            builder.AddAttribute(48, "class", "w-settings-menu__dropdown-li");
            builder.OpenComponent<LinkButton>(49);
            builder.AddComponentParameter(50, "IconClass", "brilalin-lock");
            builder.AddComponentParameter(51, "Url", UrlInfo.BuildUrl(Control.UserDetailsHome_ChangePassword, UserId, null, null, null));
            builder.AddComponentParameter(52, "ChildContent", (RenderFragment)(content =>
                content.AddContent(53, LocalizationHelper.Localize(this, "ChangePassword", null))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The delete entry depends only on ShowDeleteBtn, without the suspension permission check
        // applied to the status button.
        if (ShowDeleteBtn)
        {
            builder.OpenElement(54, "li");
            builder.AddAttribute(55, "class", "w-settings-menu__dropdown-li");
            builder.OpenComponent<LinkButton>(56);
            builder.AddComponentParameter(57, "IconClass", "brilalin-trash");
            builder.AddComponentParameter(58, "Url", UrlInfo.BuildUrl(Control.UserDetailsHome_Delete, UserId, null, null, null));
            builder.AddComponentParameter(59, "ChildContent", (RenderFragment)(content =>
                content.AddContent(60, LocalizationHelper.Localize(this, "Delete", null))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes, in order, the list, the dropdown, the settings menu and the outer buttons
        // container opened above.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}

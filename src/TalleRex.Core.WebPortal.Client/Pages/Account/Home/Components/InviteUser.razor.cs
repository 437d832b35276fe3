/*
 * Shows invite and reject buttons plus a reason text box for one user, and passes the chosen
 * action on to the home controller. OnInitializedAsync reads the effective user's role once and
 * sets the two visibility flags that BuildRenderTree checks. The text box writes into
 * _rejectReason, which both gates the reject button and becomes the reason that Reject sends.
 * Invite and Reject each report success or failure through a toast and leave the component's state
 * unchanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components;

/// <summary>
/// Invite and reject actions for a self-registered user; only a reseller sees the buttons.
/// </summary>
public class InviteUser : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IHomeController HomeController { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    /// <summary>
    /// Only forwarded to the invite call.
    /// </summary>
    [Parameter] public bool SelfCreatedUser { get; set; }
    /// <summary>
    /// Read only during initialization, so a later change from the parent doesn't show or hide the
    /// reject button.
    /// </summary>
    [Parameter] public bool EnableRejection { get; set; }
    [Parameter] public int UserId { get; set; }

    /// <summary>
    /// Starts empty, so the reject button renders disabled until some text is entered.
    /// </summary>
    private string _rejectReason = string.Empty;

    //Buttons
    private bool _btnInviteVisible;
    private bool _btnRejectVisible;
    
    /// <summary>
    /// Both flags stay false for any other role, so then only the reason text box renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // This call has no try/catch, so unlike Invite and Reject a failure here produces no
        // toast.
        var details = await HomeController.GetEffectiveUserEditDetails(); 
    
        if (details.RoleId == UserRoleUi.Reseller )
        {
            _btnInviteVisible = true;
            // The reject button also needs the parent to allow rejection.
            _btnRejectVisible = EnableRejection;
        }
        await base.OnInitializedAsync();
    }

    private async Task Invite()
    {
        try
        {
            // A throw skips the success toast, so the user sees exactly one of the two toasts.
            await HomeController.InviteUser(UserId,SelfCreatedUser);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<InviteUser>(this, "AccessInvite"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task Reject()
    {
        try
        {
            // The server always gets a string here, even if the text box has handed back null.
            await HomeController.RejectUser(UserId, _rejectReason ?? string.Empty);
            
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<InviteUser>(this, "AccessReject"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_btnInviteVisible)
        {
            builder.OpenComponent<Button>(0);
            builder.AddComponentParameter(1, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, Invite));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
                content.AddContent(3, LocalizationHelper.Localize<InviteUser>(this, "Invite"))));
            builder.CloseComponent();
        }

        if (_btnRejectVisible)
        {
            builder.OpenComponent<Button>(4);
            builder.AddComponentParameter(5, "Style", ButtonStyle.Danger);
            builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, Reject));
            // A rejection is blocked until a reason has been typed.
            builder.AddComponentParameter(6, "Disabled", string.IsNullOrEmpty(_rejectReason));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
                content.AddContent(8, LocalizationHelper.Localize<InviteUser>(this, "Reject"))));
            builder.CloseComponent();
        }

        // Rendered for every role, and its value stays bound to the field across re-renders.
        builder.OpenComponent<TextInput<string>>(9);
        builder.AddComponentParameter(10, "Value", _rejectReason);
        // Because the callback is created with this as receiver, each change re-renders the
        // component, which re-checks whether the reject button is disabled.
        builder.AddComponentParameter(11, "ValueChanged",
            EventCallback.Factory.Create<string>(this, (Action<string>)(value => _rejectReason = value)));
        builder.CloseComponent();
    }
}

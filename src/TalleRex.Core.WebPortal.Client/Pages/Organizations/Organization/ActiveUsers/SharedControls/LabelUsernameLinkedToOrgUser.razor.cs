/*
 * Renders a user's name and, when an organization account is linked, a link to that account's edit
 * page plus an Unbind button for administrators. OnParametersSetAsync derives the link flag,
 * permission and URL from User each time parameters change, and BuildRenderTree reads those
 * fields. UnbindOrgUser clears the binding on the server, nulls the account on User so the link
 * disappears, and notifies the parent through OnUnbound.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Services;

// ReSharper disable InconsistentNaming

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class LabelUsernameLinkedToOrgUser : ComponentBase
{
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] private IOrganizationController OrganizationController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;

    /// <summary>
    /// UnbindOrgUser sets this object's ExchangeAccount to null after a successful unbind.
    /// </summary>
    [Parameter][EditorRequired] public IUserLinkedToOrgUser User { get; set; } = null!;

    [Parameter] public bool UnboundButtonVisible { get; set; } = true;
    [Parameter] public EventCallback OnUnbound { get; set; } = default!;

    /// <summary>
    /// Set in OnParametersSetAsync; _url is assigned only when a link exists, and rendering reads
    /// it only then.
    /// </summary>
    private bool _hasLinkedOrgUser = false;
    private bool _isAllowToUnbind = false;
    private string _url = null!;

    protected override async Task OnParametersSetAsync()
    {
        // When no account is linked, _isAllowToUnbind and _url keep their earlier values, but
        // rendering skips the link branch, so they are not used.
        _hasLinkedOrgUser = User?.ExchangeAccount != null;

        if (_hasLinkedOrgUser)
        {
            AuthUser user = await AuthStateProvider.GetCurrentUser();
            // Only the Administrator role may unbind; other roles see the link without the button.
            _isAllowToUnbind = user.Role == UserRoleUi.Administrator;
            var organizationInfo = await OrganizationController.GetOrganizationInfo(User.ExchangeAccount!.OrgItemId);
            // The edit-user URL is built from the user, package and organization ids of the
            // fetched organization info, with the linked account id as a query parameter.
            _url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditUser, organizationInfo.UserId, organizationInfo.PackageId, organizationInfo.Id, new QueryParams
            {
                { QueryParam.SpaceExchangeServer_All_AccountId, $"{User.ExchangeAccount.AccountId}" }
            });
        }
        await base.OnParametersSetAsync();
    }

    private async Task UnbindOrgUser()
    {
        // Does nothing when there is no linked account id.
        if (User?.ExchangeAccount?.AccountId != null)
        {
            // Passing null as the target unbinds the account. The toast and local reset run only
            // after this call completes, so if it throws, the link stays shown.
            await UsersController.BindPeerToOrgUser(User.ExchangeAccount.AccountId, null);
            await JsHelper.ToastSuccess(Js, this.Localize("OrganizationUserSuccessfullyUnbound"));
            _hasLinkedOrgUser = false;
            // Clearing the account on User stops a later OnParametersSetAsync from restoring the
            // link.
            User.ExchangeAccount = null;

            if (OnUnbound.HasDelegate)
            {
                await OnUnbound.InvokeAsync();
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Nothing renders until User is set.
        if (User != null)
        {
            __builder.OpenComponent<FlexLabel>(0);
            __builder.AddComponentParameter(1, "Label", this.Localize("UserName"));
            __builder.AddComponentParameter(2, "Class", "mb-3");
            __builder.AddAttribute(3, "Body", (RenderFragment)(__builder2 => {
                __builder2.AddContent(4, User.Username);
                if (_hasLinkedOrgUser)
                {
                    __builder2.AddMarkupContent(5, "<span> / </span>\r\n                ");
                    __builder2.OpenComponent<LinkButton>(6);
                    __builder2.AddComponentParameter(7, "Url", _url);
                    __builder2.AddAttribute(8, "ChildContent", (RenderFragment)(__builder3 => {
                        __builder3.AddContent(9, User.ExchangeAccount?.UserPrincipalName);
                    }));
                    __builder2.CloseComponent();
                    // The button needs both the visibility parameter and the administrator check.
                    if (UnboundButtonVisible && _isAllowToUnbind)
                    {
                        __builder2.OpenComponent<LinkButton>(10);
                        __builder2.AddComponentParameter(11, "Class", "btn btn-xs btn-primary ml-2");
                        __builder2.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, UnbindOrgUser));
                        __builder2.AddAttribute(13, "ChildContent", (RenderFragment)(__builder3 => {
                            __builder3.AddContent(14, this.Localize("Unbind"));
                        }));
                        __builder2.CloseComponent();
                    }
                }
            }));
            __builder.CloseComponent();
        }
    }
}

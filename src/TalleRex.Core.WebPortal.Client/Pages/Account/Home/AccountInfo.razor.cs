/*
 * Shows one user's account details in a panel and lets permitted viewers suspend or reactivate
 * that user. Each time parameters are set, FetchUserData loads the signed-in user, the selected
 * user for UserId and, when OrgId is given, whether that organization has an Office 365 tenant id.
 * Those results decide which action links appear and whether the Microsoft admin portal block is
 * shown. Startup checks the signed-in user's AccountSuspension permission once, and that decides
 * whether status buttons can appear. BuildRenderTree builds the markup by hand: pause opens a
 * confirmation ModalDialog whose OK suspends the user, play reactivates directly, and both paths
 * reload the data afterwards.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home
{
    [Layout(typeof(MainLayout))]
    public class AccountInfo : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IHomeController HomeController { get; set; }
        [Inject] private IUsersController UsersController { get; set; }
        [Inject] private IStringLocalizer<AccountInfo> Loc { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private AuthStateProvider AuthStateProvider { get; set; }
        [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }
        /// <summary>
        /// Passed as is to GetUserInfo and to every action URL, including when null.
        /// </summary>
        [Parameter] public int? UserId { get; set; }
        /// <summary>
        /// When null, the tenant lookup is skipped and the Microsoft portal block stays hidden.
        /// </summary>
        [Parameter] public int? OrgId { get; set; }

        /// <summary>
        /// Signed-in user, reloaded on every fetch; its EffectiveUserId and Role decide whether the
        /// Delete link and the status buttons are offered.
        /// </summary>
        private AuthUser? _loggedUser;
        /// <summary>
        /// Stays null until the first fetch returns, so every read in the render tree uses
        /// null-conditional access and renders empty values meanwhile.
        /// </summary>
        private UserUi? _selectedUser;
        /// <summary>
        /// Assigned by the reference capture at the end of BuildRenderTree; the pause button that
        /// opens it exists only after a render, so it is set by the time it is used.
        /// </summary>
        private ModalDialog _confirmUserSuspendModal = default!;
        private bool _isUserInfoLoading;
        /// <summary>
        /// Drives the header spinner; the setter re-renders only on a real change, so setting the
        /// same value twice queues no extra render.
        /// </summary>
        private bool IsUserInfoLoading
        {
            get => _isUserInfoLoading;
            set
            {
                if (_isUserInfoLoading == value)
                    return;

                _isUserInfoLoading = value;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Doubles as a guard: ChangeUserStatus reloads data in its finally block only when this
        /// was set to true.
        /// </summary>
        private bool _isUserUserStatusChanging;
        private bool IsUserStatusChanging
        {
            get => _isUserUserStatusChanging;
            set
            {
                if (_isUserUserStatusChanging == value)
                    return;

                _isUserUserStatusChanging = value;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Cleared and recomputed on every fetch, so a value from earlier parameters never
        /// persists.
        /// </summary>
        private bool _isMicrosoftAdminPortalsVisible;
        private bool IsMicrosoftAdminPortalsVisible
        {
            get => _isMicrosoftAdminPortalsVisible;
            set
            {
                if (_isMicrosoftAdminPortalsVisible == value)
                    return;

                _isMicrosoftAdminPortalsVisible = value;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Read by the status section together with the role checks; it starts false, so the
        /// buttons stay hidden if the permission lookup fails.
        /// </summary>
        private bool _isAccountSuspensionButtonVisible;
        private bool IsAccountSuspensionButtonVisible
        {
            get => _isAccountSuspensionButtonVisible;
            set
            {
                if (_isAccountSuspensionButtonVisible == value)
                    return;

                _isAccountSuspensionButtonVisible = value;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Runs once, before the first OnParametersSetAsync, and computes only the suspension
        /// permission.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            try
            {
                var user = await AuthStateProvider.GetCurrentUser();
                // Assigns the backing field directly, skipping StateHasChanged, because Blazor
                // renders anyway once OnInitializedAsync completes. The user gets the buttons only
                // when the AccountSuspension permission includes the Edit flag.
                _isAccountSuspensionButtonVisible = AuthHelper.GetPermission(user, PeerPerm.AccountSuspension).HasFlag(Dto.Auth.RoleAccessTypeUi.Edit);
            }
            catch (Exception e)
            {
                // Shows the error as a toast instead of throwing, and the suspension buttons stay
                // hidden.
                await ErrorHelper.ToastError(JS, e);
            }
        }

        /// <summary>
        /// Runs after initialization and again whenever UserId or OrgId change, so the page always
        /// reflects the current parameters.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await FetchUserData();
        }

        /// <summary>
        /// Flips the loading flag around the awaits so the spinner shows while the data loads.
        /// </summary>
        private async Task FetchUserData()
        {
            // Goes through the property so the spinner renders before the first await yields.
            IsUserInfoLoading = true;

            _loggedUser = await AuthStateProvider.GetCurrentUser();
            _selectedUser = await UsersController.GetUserInfo(UserId);

            // Reset before the checks so that an organization without a tenant, or a missing
            // OrgId, hides the block.
            IsMicrosoftAdminPortalsVisible = false;

            if (OrgId.HasValue)
            {
                try
                {
                    // The result is nullable, and only its presence matters here. For example,
                    // OrgId 5 with a tenant id and View permission shows the portals; a null
                    // result hides them.
                    var hasTenantId = await OrganizationSharedController.GetOrganizationO365TenantId(OrgId.GetValueOrDefault());

                    if (hasTenantId.HasValue)
                    {
                        // The tenant check alone is not enough: the signed-in user also needs the
                        // View flag on OrgMicrosoftAdmPortals.
                        if (AuthHelper.GetPermission(_loggedUser, PeerPerm.OrgMicrosoftAdmPortals).HasFlag(RoleAccessTypeUi.View))
                        {
                            IsMicrosoftAdminPortalsVisible = true;
                        }
                    }
                }
                catch (ApiException e) when (ErrorHelper.IsAccessDenied(e))
                {
                }
            }

            // Clearing the flag removes the spinner and triggers the render that shows the loaded
            // user.
            IsUserInfoLoading = false;
        }

        /// <summary>
        /// Only opens the confirmation; the actual suspend runs from the dialog's OK callback via
        /// SuspendUser.
        /// </summary>
        private async Task ShowSuspendUserModal()
        {
            await _confirmUserSuspendModal.OpenDialog();
        }

        private async Task SuspendUser()
        {
            await ChangeUserStatus(UserStatusUi.Suspended);
        }

        /// <summary>
        /// Updates the local copy, sends the new status to the server, then reloads everything from
        /// the server in the finally block, even if the call throws.
        /// </summary>
        private async Task ChangeUserStatus(UserStatusUi status)
        {
            try
            {
                // With no selected user nothing is sent, the flag stays false and the finally
                // block skips the reload.
                if (_selectedUser != null)
                {
                    IsUserStatusChanging = true;
                    // Set before the server call so the new status shows at once; the reload that
                    // follows replaces it with what the server holds.
                    _selectedUser.Status = status;

                    await HomeController.ChangeUserStatus(_selectedUser.UserId, status);
                }
            }
            finally
            {
                // The reload runs before the flag is cleared. If HomeController throws, the
                // exception still propagates after the reload has restored the server's view of
                // the user.
                if (IsUserStatusChanging)
                {
                    await FetchUserData();
                    IsUserStatusChanging = false;
                }
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor's diff uses to match frames between
        /// renders. Gaps are allowed, but each call site must keep its own number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "panel");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "panel-hdr bg-primary-500 bg-info-gradient");
            builder.OpenElement(6, "h2");
            // The spinner is placed next to the user name, which is still empty while the first
            // load is running.
            if (IsUserInfoLoading)
            {
                builder.OpenComponent<Spinner>(8);
                builder.AddComponentParameter(9, "DisplayLabel", true);
                builder.CloseComponent();
            }
            builder.AddContent(10, _selectedUser?.UserName);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "panel-container show");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "panel-content auto-grid-columns");

            builder.OpenElement(18, "div");

            builder.OpenComponent<EditorWithLabel>(20);
            builder.AddComponentParameter(21, "Class", "mb-3");
            builder.AddComponentParameter(22, "Label", (string)Loc["FullName"]);
            // With no user loaded yet, null + " " + null gives a single space, so the field
            // renders blank rather than throwing.
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
                content.AddContent(24, _selectedUser?.FirstName + " " + _selectedUser?.LastName)));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(26);
            builder.AddComponentParameter(27, "Class", "mb-3");
            builder.AddComponentParameter(28, "Label", (string)Loc["CompanyName"]);
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(content =>
                content.AddContent(30, _selectedUser?.CompanyName)));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(32);
            builder.AddComponentParameter(33, "Class", "mb-3");
            builder.AddComponentParameter(34, "Label", (string)Loc["AccountNumber"]);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
                content.AddContent(36, _selectedUser?.AccountNumber)));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(38);
            builder.AddComponentParameter(39, "Class", "mb-3");
            builder.AddComponentParameter(40, "Label", (string)Loc["Email"]);
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(content =>
                content.AddContent(42, _selectedUser?.Email)));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(44);
            builder.AddComponentParameter(45, "Class", "mb-3");
            builder.AddComponentParameter(46, "Label", (string)Loc["Role"]);
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(content =>
                content.AddContent(48, (object?)_selectedUser?.Role)));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(50);
            builder.AddComponentParameter(51, "Class", "mb-3");
            builder.AddComponentParameter(52, "Label", (string)Loc["Created"]);
            builder.AddAttribute(53, "ChildContent", (RenderFragment)(content =>
                content.AddContent(54, (object?)_selectedUser?.Created)));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(56);
            builder.AddComponentParameter(57, "Class", "mb-3");
            builder.AddComponentParameter(58, "Label", (string)Loc["Updated"]);
            builder.AddAttribute(59, "ChildContent", (RenderFragment)(content =>
                content.AddContent(60, (object?)_selectedUser?.Changed)));
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(62, "div");

            // The account summary link is hidden for Administrator users and also while no user is
            // loaded.
            if (_selectedUser is not null && _selectedUser.Role is not UserRoleUi.Administrator)
            {
                builder.OpenElement(64, "div");
                builder.AddAttribute(65, "class", "mb-3");
                builder.OpenComponent<LinkButton>(67);
                builder.AddComponentParameter(68, "Url", UrlInfo.BuildUrl(Control.UserDetailsHome_SummaryLetter, UserId));
                builder.AddAttribute(69, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(70, (string)Loc["ViewAccountSummary"])));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "mb-3");
            builder.OpenComponent<LinkButton>(74);
            builder.AddComponentParameter(75, "Url", UrlInfo.BuildUrl(Control.UserDetailsHome_EditDetails, UserId));
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(content =>
                content.AddContent(77, (string)Loc["EditDetails"])));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "mb-3");
            builder.OpenComponent<LinkButton>(82);
            builder.AddComponentParameter(83, "Url", UrlInfo.BuildUrl(Control.UserDetailsHome_ChangePassword, UserId));
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(content =>
                content.AddContent(85, (string)Loc["ChangePassword"])));
            builder.CloseComponent();
            builder.CloseElement();

            // Delete is offered only when an Admin or SuperAdmin is viewing someone other than
            // their own effective user. The pattern `is UserRoleUi.Administrator or UserRoleUi.SuperAdmin`
            // is a single pattern, so it applies only to Role and does not split the && chain.
            if (_loggedUser is not null && _selectedUser is not null && _loggedUser.EffectiveUserId != _selectedUser.UserId && _loggedUser.Role is UserRoleUi.Administrator or UserRoleUi.SuperAdmin)
            {
                // Rendered as a plain anchor rather than a LinkButton, pointing at the delete URL
                // for UserId.
                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", "mb-3");
                builder.OpenElement(89, "a");
                builder.AddAttribute(90, "href", UrlInfo.BuildUrl(Control.UserDetailsHome_Delete, UserId));
                builder.AddContent(92, (string)Loc["Delete"]);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The status value is always shown; the pause and play controls below it are added
            // only under extra conditions.
            builder.OpenComponent<EditorWithLabel>(93);
            builder.AddComponentParameter(94, "Class", "mb-0");
            builder.AddComponentParameter(95, "Label", (string)Loc["Status"]);
            builder.AddAttribute(96, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(97, "span");
                content.AddContent(99, (object?)_selectedUser?.Status);
                content.CloseElement();

                // Same role and self-check as the Delete link, plus the AccountSuspension Edit
                // permission found at startup.
                if (_loggedUser is not null && _selectedUser is not null && _loggedUser.EffectiveUserId != _selectedUser.UserId && _loggedUser.Role is UserRoleUi.Administrator or UserRoleUi.SuperAdmin && IsAccountSuspensionButtonVisible)
                {
                    content.OpenElement(100, "div");
                    content.AddAttribute(101, "class", "pt-2");

                    // Exactly one of the two buttons appears. Any status other than Active gets
                    // play, which reactivates at once without confirmation.
                    if (_selectedUser.Status is not UserStatusUi.Active)
                    {
                        content.OpenComponent<LinkButton>(103);
                        content.AddComponentParameter(104, "Class", "mr-2");
                        content.AddComponentParameter(105, "IconClass", "fas fa-play-circle fa-3x");
                        content.AddComponentParameter(106, "SpinnerIconClass", "fa-3x");
                        content.AddComponentParameter(107, "OnClick", EventCallback.Factory.Create(this, () => ChangeUserStatus(UserStatusUi.Active)));
                        content.CloseComponent();
                    }

                    // An active user gets pause, which asks for confirmation through the modal
                    // before suspending.
                    if (_selectedUser.Status is UserStatusUi.Active)
                    {
                        content.OpenComponent<LinkButton>(108);
                        content.AddComponentParameter(109, "Class", "mr-2");
                        content.AddComponentParameter(110, "IconClass", "fas fa-pause-circle fa-3x");
                        content.AddComponentParameter(111, "SpinnerIconClass", "fa-3x");
                        content.AddComponentParameter(112, "OnClick", EventCallback.Factory.Create(this, ShowSuspendUserModal));
                        content.CloseComponent();
                    }

                    content.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.CloseElement();

            // Each portal component below receives the same OrgId; which portals appear depends
            // only on the flag computed in FetchUserData.
            if (IsMicrosoftAdminPortalsVisible)
            {
                builder.OpenElement(113, "div");
                builder.OpenComponent<EditorWithLabel>(115);
                builder.AddComponentParameter(116, "Class", "d-block mb-3 direction-row");
                builder.AddComponentParameter(117, "Label", (string)Loc["MicrosoftAdminPortals"]);
                builder.AddAttribute(118, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(119, "div");

                    content.OpenComponent<O365ManagementPortal>(121);
                    content.AddComponentParameter(122, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<AzureManagementPortal>(124);
                    content.AddComponentParameter(125, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<MicrosoftEntraAdminPortal>(127);
                    content.AddComponentParameter(128, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<MicrosoftSecurityAdminPortal>(130);
                    content.AddComponentParameter(131, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<MicrosoftExchangeAdminPortal>(133);
                    content.AddComponentParameter(134, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<MicrosoftSharePointAdminPortal>(136);
                    content.AddComponentParameter(137, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<MicrosoftPurviewAdminPortal>(139);
                    content.AddComponentParameter(140, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<MicrosoftTeamsAdminPortal>(142);
                    content.AddComponentParameter(143, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.OpenComponent<MicrosoftIntune>(145);
                    content.AddComponentParameter(146, "OrgItemId", OrgId);
                    content.CloseComponent();

                    content.CloseElement();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // These three closes end the content grid, the panel container and the outer panel, in
            // that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The modal is rendered outside the panel so its markup does not sit inside the grid.
            builder.OpenComponent<ModalDialog>(148);
            builder.AddComponentParameter(149, "ShowOkButton", true);
            builder.AddComponentParameter(150, "OkButtonCaption", (string)Loc["YesSuspendButton"]);
            builder.AddComponentParameter(151, "CancelButtonCaption", (string)Loc["Cancel"]);
            builder.AddComponentParameter(152, "Title", (string)Loc["ConfirmSuspendUserTitle"]);
            // OK is the only path that suspends; Cancel just closes the dialog.
            builder.AddComponentParameter(153, "OnOkButtonClick", EventCallback.Factory.Create(this, SuspendUser));
            builder.AddAttribute(154, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(155, "p");
                content.AddContent(157, (string)Loc["ConfirmSuspendUser"]);
                content.CloseElement();
            }));
            // Captures the rendered ModalDialog instance so ShowSuspendUserModal can call
            // OpenDialog on it.
            builder.AddComponentReferenceCapture(158, value => _confirmUserSuspendModal = (ModalDialog)value);
            builder.CloseComponent();
        }
    }
}

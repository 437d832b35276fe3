/*
 * Renders and drives the signed-in user's own account page: it loads the user's editable details
 * plus a set of feature flags, then builds the whole UI by hand with RenderTreeBuilder rather than
 * Razor markup. OnInitializedAsync calls LoadAsync, which fills _model and the visibility flags
 * and toggles _isLoading. RenderPageContent reads those to choose between a spinner, an error
 * panel with a retry button, or the header and edit form. Form fields bind straight to _model
 * through small helpers (RenderField, TextEditor, RenderPanel, RenderDescription), each of which
 * opens its own render-tree region. Submitting the form runs HandleSubmit, which saves the model
 * and an optional billing email; the password button runs ChangePassword on its own without
 * submitting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Client.Pages.User.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Alert = TalleRex.Core.WebPortal.Components.Alert.Alert;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.User
{
    /// <summary>
    /// Needs a signed-in user, since LoadAsync reads the current user and calls Value on its
    /// UserId.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/user/edit-details")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Attribute name with no value, added to every element this class opens so that styles
        /// scoped to the page match them; the raw markup strings in RenderHeader repeat the same
        /// attribute literally, so a change here must be made there too.
        /// </summary>
        private const string CssScope = "b-fyu86orhny";

        /// <summary>
        /// Bit-flag set of address parts that AddressEditor shows in the contact section.
        /// </summary>
        private const AddressFields ContactAddressFields =
            AddressFields.Street | AddressFields.City | AddressFields.State | AddressFields.Zip |
            AddressFields.Country | AddressFields.Phone | AddressFields.Mobile | AddressFields.Fax;

        /// <summary>
        /// This flag and _isPasswordChanging drive the loading state of the save and
        /// change-password buttons; each is set in its handler and cleared in a finally block, so a
        /// failed call still ends the loading state.
        /// </summary>
        private bool _isSaving;
        private bool _isPasswordChanging;
        /// <summary>
        /// Null while nothing is loaded or after a failed load; RenderPageContent shows the error
        /// panel then, and every render helper below the header dereferences it without checks.
        /// </summary>
        private UserEditModel _model;
        /// <summary>
        /// Set by ImageUploadExt through UploadingChanged; while it is true the save button is
        /// disabled.
        /// </summary>
        private bool _userImageUploading;
        private AuthUser _loggedUser;
        /// <summary>
        /// Set only when both the edited user and the logged user have id 1; gates the
        /// privileged-access component.
        /// </summary>
        private bool _pamSettingsVisible;
        private bool _isMsExternalLoginEnabled;
        /// <summary>
        /// When true, the text editors, photo upload, dropdowns, address, external login and
        /// privileged-access components are rendered disabled, and the password panel is left out.
        /// </summary>
        private bool _isPeerOrgUser;
        private bool _showSelfAssess;
        private bool _showAiApiKey;
        private bool _showApproveSkillsetRequests;
        /// <summary>
        /// Starts true so the first render, which happens before LoadAsync finishes, shows the
        /// spinner instead of treating the still-null _model as a load failure.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// Billing email for the e-commerce customer profile, held apart from _model; it is filled
        /// only when a profile exists and written back only in HandleSubmit.
        /// </summary>
        private string EcommerceEmail { get; set; } = string.Empty;
        /// <summary>
        /// Decides whether the billing email field appears in the mail section.
        /// </summary>
        private bool _hasCustomerProfile;

        [Inject]
        private IStringLocalizer<UserStatusUi> LocUserStatus { get; set; }

        [Inject]
        private IStringLocalizer<UserRoleUi> LocUserRole { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IUsersController UsersController { get; set; }

        [Inject]
        private ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Inject]
        private IEcommerceController EcommerceController { get; set; }

        [Inject]
        private IConnectWiseController ConnectWiseController { get; set; }

        [Inject]
        private ComponentBus Bus { get; set; }

        [Inject]
        private IAuthController AuthController { get; set; }

        [Inject]
        private AuthStateProvider AuthStateProvider { get; set; }

        /// <summary>
        /// Loading starts once per component instance here; the retry button on the error panel
        /// calls LoadAsync directly.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await LoadAsync();
        }

        /// <summary>
        /// Fetches in sequence: the user model, the logged user, the external-login flag, the
        /// optional billing profile, and, for peers, the peer-org, self-assessment and approver
        /// flags. An exception from any step clears _model so the error panel shows; flags set
        /// earlier in the same run keep their values. The finally block always clears _isLoading
        /// and re-renders.
        /// </summary>
        private async Task LoadAsync()
        {
            try
            {
                _isLoading = true;
                // Re-renders now so that a retry from the error panel switches back to the spinner
                // while the calls run.
                StateHasChanged();

                _model = await UsersController.GetCurrentUserInfo();
                // Gives the two-factor component a definite None instead of null.
                _model.TwoFactorProvider ??= TwoFactorProviderUi.None;

                _loggedUser = await AuthStateProvider.GetCurrentUser();
                // Both ids must equal 1: a model id of 1 with a logged user id of 5 keeps the
                // panel hidden.
                _pamSettingsVisible = _model.UserId == 1 && _loggedUser.UserId == 1;

                _isMsExternalLoginEnabled = await AuthController.IsExternalLoginEnabled(ExternalLoginTypeUi.Microsoft);

                // Both checks must pass before the profile is read. If GetCustomerProfile returns
                // null, EcommerceEmail stays empty and _hasCustomerProfile stays false, so the
                // billing field is not rendered.
                if (await EcommerceController.AllowUpdateCustomerProfile(_model.UserId)
                    && await EcommerceController.IsEcommerceSubscriptionsAvailable())
                {
                    var customerProfile = await EcommerceController.GetCustomerProfile(_model.UserId);
                    if (customerProfile != null)
                    {
                        EcommerceEmail = customerProfile.Email ?? "";
                        _hasCustomerProfile = true;
                    }
                }

                // AI key generation needs only view access here; the AiApiKey component is always
                // rendered and only receives this value as CanGenerate.
                _showAiApiKey = AuthHelper.HasPermission(_loggedUser, PeerPerm.AiApiKeys, RoleAccessTypeUi.View);

                // The self-assessment and approval flags are computed only for peers; for other
                // users they stay false and the header action area is omitted.
                if (_loggedUser.IsPeer)
                {
                    _isPeerOrgUser = await UsersController.IsPeerOrgUser(_model.UserId);
                    _showSelfAssess = await SkillsetDefinitionsController.IsIncludedInSelfAssessment();

                    // Either view or edit access to approving skillset requests is enough to
                    // qualify.
                    var canApproveRequests = AuthHelper.HasPermission(_loggedUser, PeerPerm.SkillsetApproveRequests, RoleAccessTypeUi.View)
                        || AuthHelper.HasPermission(_loggedUser, PeerPerm.SkillsetApproveRequests, RoleAccessTypeUi.Edit);
                    // Falls back to the user's own id when there is no owner: OwnerId 42 with
                    // UserId 7 gives 42, while OwnerId null with UserId 7 gives 7. A null UserId
                    // makes Value throw, which the catch turns into the load error.
                    var ownerId = _loggedUser.OwnerId ?? _loggedUser.UserId.Value;

                    // The remote authorizer check runs only when the permission check passed,
                    // because && short-circuits.
                    _showApproveSkillsetRequests = canApproveRequests
                        && await SkillsetDefinitionsController.IsSkillsetUpdateAuthorizer(ownerId, _loggedUser.UserId.Value);
                }
            }
            catch (Exception ex)
            {
                _model = null;
                // After a failed load the user sees both this toast and the error panel with its
                // retry button.
                await ErrorHelper.ToastError(Js, ex, null, 5000);
            }
            finally
            {
                _isLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Joins the non-blank first and last names with one space, falling back to the user name
        /// and then to empty. FirstName "Ann" with a blank LastName gives "Ann"; both blank with
        /// UserName "user1" gives "user1"; a null _model gives an empty string.
        /// </summary>
        private string GetHeaderTitle()
        {
            var fullName = string.Join(' ', new[] { _model?.FirstName, _model?.LastName }
                .Where(part => !string.IsNullOrWhiteSpace(part)));

            return string.IsNullOrWhiteSpace(fullName)
                ? _model?.UserName ?? string.Empty
                : fullName;
        }

        /// <summary>
        /// Dropdown callback that writes the new value into the model; a value arriving while
        /// _model is null is ignored.
        /// </summary>
        private void MailFormatChanged(MailFormatUi? value)
        {
            if (_model != null)
            {
                _model.MailFormat = value;
            }
        }

        /// <summary>
        /// Same pattern as MailFormatChanged, for the items-per-page dropdown in the display
        /// section.
        /// </summary>
        private void ItemsPerPageChanged(ItemsPerPage? value)
        {
            if (_model != null)
            {
                _model.ItemsPerPage = value;
            }
        }

        /// <summary>
        /// Builds the self-assessment URL under the owner account, with the logged user's own id as
        /// the peer query parameter, formatted with the invariant culture so the text of the number
        /// doesn't depend on the browser's culture. Does nothing if the logged user or its id is
        /// missing.
        /// </summary>
        private void NavigateToSelfAssess()
        {
            if (_loggedUser?.UserId == null)
            {
                return;
            }

            var ownerId = _loggedUser.OwnerId ?? _loggedUser.UserId.Value;
            var queryParams = new QueryParams
            {
                { QueryParam.PeerId, _loggedUser.UserId.Value.ToString(CultureInfo.InvariantCulture) }
            };

            // forceLoad and replace are both false: navigation stays inside the app without a full
            // reload and adds a history entry.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserPeers_SelfAssess, ownerId, null, null, queryParams), false, false);
        }

        /// <summary>
        /// Uses the same owner fallback as NavigateToSelfAssess, but the target page takes no query
        /// parameters.
        /// </summary>
        private void NavigateToSkillsetUpdateRequests()
        {
            if (_loggedUser?.UserId == null)
            {
                return;
            }

            var ownerId = _loggedUser.OwnerId ?? _loggedUser.UserId.Value;

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_SkillsetUpdateRequests, ownerId, null, null, null), false, false);
        }

        /// <summary>
        /// Runs only from the EditForm's valid submit. The model is saved first, and the billing
        /// email is saved only after that call succeeds; the e-commerce checks and the profile
        /// lookup are repeated here instead of relying on _hasCustomerProfile. Any exception skips
        /// the remaining steps, including the events, and is shown as an error toast.
        /// </summary>
        private async Task HandleSubmit()
        {
            if (_model == null)
            {
                return;
            }

            try
            {
                _isSaving = true;
                StateHasChanged();

                // Sends the whole model, including the two-factor, photo, external-login and
                // privileged-access values that child components wrote into it.
                await UsersController.UpdateUserAccount(_model, false, true);

                if (await EcommerceController.AllowUpdateCustomerProfile(_model.UserId)
                    && await EcommerceController.IsEcommerceSubscriptionsAvailable())
                {
                    // The billing email is written only when a customer profile exists. With no
                    // profile, EcommerceEmail is ignored.
                    if (await EcommerceController.GetCustomerProfile(_model.UserId) != null)
                    {
                        await EcommerceController.UpdateEmailForCustomerProfile(EcommerceEmail, _model.UserId);
                    }
                }

                // Reached only when every save above succeeded; the cached-user reset comes before
                // the three bus events are published.
                AuthStateProvider.ResetCurrentUser();
                await Bus.Publish(new MenuUpdatedEvent());
                await Bus.Publish(new UserImageUpdatedEvent());
                await Bus.Publish(new UserUpdatedEvent());
                await JsHelper.ToastSuccess(Js, null, null, 5000);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, null, 5000);
            }
            finally
            {
                _isSaving = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Changes the password on its own, separate from the main form submit. It sends
        /// _model.Password only when the confirm field matches.
        /// </summary>
        private async Task ChangePassword()
        {
            if (_model == null)
            {
                return;
            }

            // A mismatch returns without any toast or message. Two null fields compare equal, so
            // in that case the call goes ahead with a null password.
            if (_model.Password != _model.ConfirmPassword)
            {
                return;
            }

            try
            {
                _isPasswordChanging = true;
                StateHasChanged();

                // Sends only the password; other edits in the form stay unsaved until the main
                // submit.
                await UsersController.ChangeUserPassword(_model.UserId, _model.Password);
                await JsHelper.ToastSuccess(Js, null, null, 5000);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, null, 5000);
            }
            finally
            {
                _isPasswordChanging = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Looks up page text by resource key; every heading, label and button caption on this page
        /// goes through it.
        /// </summary>
        private string L(string key) => LocalizationHelper.Localize(this, key, null);

        /// <summary>
        /// Outer wrapper: a div with the page class and scope attribute around PageContainerExt,
        /// whose ChildContent is RenderPageContent. The container's own spinner is off because
        /// RenderPageContent draws its own loading state.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-account");
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<PageContainerExt>(3);
            builder.AddComponentParameter(4, "Control", Control.LoggedUserDetails_Index);
            builder.AddComponentParameter(5, "CustomIconClass", "brilalin-user");
            builder.AddComponentParameter(6, "ShowSpinner", false);
            builder.AddComponentParameter(7, "Class", "ma-page-container");
            builder.AddComponentParameter(8, "ContainerClass", "");
            builder.AddComponentParameter(9, "BodyClass", "my-account-body");
            // Passing the method as the fragment means the page body is rebuilt from the current
            // state on each render of this component.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Order matters: the loading check comes first because _model is also null during the
        /// first load; only once loading has ended does a null _model mean the load failed.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder builder)
        {
            if (_isLoading)
            {
                RenderLoading(builder);
                return;
            }

            if (_model == null)
            {
                RenderLoadError(builder);
                return;
            }

            RenderHeader(builder);

            builder.OpenComponent<EditForm>(90);
            builder.AddComponentParameter(91, "Model", _model);
            // Only a valid submit reaches HandleSubmit, with validation running against _model.
            builder.AddComponentParameter(92, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext argument is ignored; the fragment is just RenderFormContent, which
            // binds directly to _model.
            builder.AddAttribute(93, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// Spinner inside a polite live region with role status, so screen readers announce it
        /// without interrupting.
        /// </summary>
        private void RenderLoading(RenderTreeBuilder builder)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "ma-loading");
            builder.AddAttribute(13, "role", "status");
            builder.AddAttribute(14, "aria-live", "polite");
            builder.AddAttribute(15, CssScope);
            builder.OpenComponent<Spinner>(16);
            builder.AddComponentParameter(17, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Shown when _model is null after loading: a danger alert plus a retry button that reruns
        /// LoadAsync, which switches back to the spinner while it runs.
        /// </summary>
        private void RenderLoadError(RenderTreeBuilder builder)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "ma-error-state");
            builder.AddAttribute(20, "role", "alert");
            builder.AddAttribute(21, CssScope);
            builder.OpenComponent<Alert>(22);
            builder.AddComponentParameter(23, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(24, "Class", "ma-error");
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(content => content.AddContent(26, L("Error_LoadFailed"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "ma-actions");
            builder.AddAttribute(29, CssScope);
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "ma-error-actions");
            builder.AddAttribute(32, CssScope);
            builder.OpenComponent<Button>(33);
            builder.AddComponentParameter(34, "Type", ButtonType.Button);
            builder.AddComponentParameter(35, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(36, "IconClass", "brilalin-refresh");
            builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, LoadAsync));
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(content => content.AddContent(39, L("Retry"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Draws the icon, the title from GetHeaderTitle, and badges for user name, role, status
        /// and email, each only when present, followed by the optional actions area.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "ma-header");
            builder.AddAttribute(42, CssScope);
            // Static markup bypasses AddAttribute, so the scope attribute is written into the
            // string literally and must match CssScope.
            builder.AddMarkupContent(43, "<span class=\"ma-header-icon\" aria-hidden=\"true\" b-fyu86orhny><i class=\"brilalin-user\" b-fyu86orhny></i></span>");

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "ma-header-text");
            builder.AddAttribute(46, CssScope);
            builder.OpenElement(47, "h3");
            builder.AddAttribute(48, "class", "ma-header-title");
            builder.AddAttribute(49, CssScope);
            builder.AddContent(50, GetHeaderTitle());
            builder.CloseElement();

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "ma-header-badges");
            builder.AddAttribute(54, CssScope);

            if (!string.IsNullOrWhiteSpace(_model.UserName))
            {
                builder.OpenElement(55, "span");
                builder.AddAttribute(56, "class", "ma-badge ma-badge--accent");
                builder.AddAttribute(57, CssScope);
                builder.AddContent(58, _model.UserName);
                builder.CloseElement();
            }

            if (_model.Role.HasValue)
            {
                builder.OpenElement(59, "span");
                builder.AddAttribute(60, "class", "ma-badge");
                builder.AddAttribute(61, CssScope);
                // Role and status text come from the localizers, keyed by the enum member's name;
                // with no value the badge is left out.
                builder.AddContent(62, (string)LocUserRole[_model.Role.ToString()]);
                builder.CloseElement();
            }

            if (_model.Status.HasValue)
            {
                builder.OpenElement(63, "span");
                builder.AddAttribute(64, "class", "ma-badge");
                builder.AddAttribute(65, CssScope);
                builder.AddContent(66, (string)LocUserStatus[_model.Status.ToString()]);
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(_model.Email))
            {
                builder.OpenElement(67, "span");
                builder.AddAttribute(68, "class", "ma-badge");
                builder.AddAttribute(69, CssScope);
                builder.AddMarkupContent(70, "<i class=\"brilalin-mailbox-o\" aria-hidden=\"true\" b-fyu86orhny></i> ");
                builder.AddContent(71, _model.Email);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            // The actions container is emitted only when at least one button is due, with approval
            // first and self-assessment second.
            if (_showSelfAssess || _showApproveSkillsetRequests)
            {
                builder.OpenElement(72, "div");
                builder.AddAttribute(73, "class", "ma-header-actions");
                builder.AddAttribute(74, CssScope);

                if (_showApproveSkillsetRequests)
                {
                    builder.OpenComponent<Button>(75);
                    builder.AddComponentParameter(76, "Type", ButtonType.Button);
                    builder.AddComponentParameter(77, "Class", "ma-outline-button");
                    builder.AddComponentParameter(78, "Style", ButtonStyle.Outline);
                    builder.AddComponentParameter(79, "IconClass", "brilalin-mark-list");
                    builder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create(this, NavigateToSkillsetUpdateRequests));
                    builder.AddAttribute(81, "ChildContent", (RenderFragment)(content => content.AddContent(82, L("ViewSkillsetUpdateRequests"))));
                    builder.CloseComponent();
                }

                if (_showSelfAssess)
                {
                    builder.OpenComponent<Button>(83);
                    builder.AddComponentParameter(84, "Type", ButtonType.Button);
                    builder.AddComponentParameter(85, "Style", ButtonStyle.Primary);
                    builder.AddComponentParameter(86, "IconClass", "brilalin-mark");
                    builder.AddComponentParameter(87, "OnClick", EventCallback.Factory.Create(this, NavigateToSelfAssess));
                    builder.AddAttribute(88, "ChildContent", (RenderFragment)(content => content.AddContent(89, L("SelfAssessSkillsets"))));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Lays out the form: a general section of text fields and the photo, collapsible panels
        /// for mail, password, contact and display, the two-factor, AI key, external login and
        /// privileged-access components, and then the save buttons. The starting sequence numbers
        /// passed to the helpers are spaced apart so each call site keeps a distinct, stable value.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "ma-form-content");
            builder.AddAttribute(96, CssScope);

            builder.OpenElement(97, "section");
            builder.AddAttribute(98, "class", "ma-section");
            builder.AddAttribute(99, "aria-labelledby", "my-account-general");
            builder.AddAttribute(100, CssScope);
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "ma-section-heading");
            builder.AddAttribute(103, CssScope);
            builder.OpenElement(104, "h3");
            builder.AddAttribute(105, "id", "my-account-general");
            builder.AddAttribute(106, CssScope);
            builder.AddContent(107, L("Section_General"));
            builder.CloseElement();
            builder.OpenElement(109, "p");
            builder.AddAttribute(110, CssScope);
            builder.AddContent(111, L("Section_GeneralDescription"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(113, "div");
            builder.AddAttribute(114, "class", "ma-fields-grid");
            builder.AddAttribute(115, CssScope);
            // Each TextEditor captures the model value at this render plus a setter lambda; the
            // setter runs through an EventCallback on this component, which then re-renders with
            // the new value.
            RenderField(builder, 116, "ma-field", () => _model.UserName, TextEditor(_model.UserName, value => _model.UserName = value));
            RenderField(builder, 127, "ma-field", () => _model.CompanyName, TextEditor(_model.CompanyName, value => _model.CompanyName = value));
            RenderField(builder, 138, "ma-field", () => _model.FirstName, TextEditor(_model.FirstName, value => _model.FirstName = value));
            RenderField(builder, 149, "ma-field", () => _model.LastName, TextEditor(_model.LastName, value => _model.LastName = value));
            // The photo field spans the full grid width; its label is tied to PhotoFileId, while
            // the editor also writes ThumbnailFileId and the uploading flag.
            RenderField(builder, 160, "ma-field-wide ma-photo-field", () => _model.PhotoFileId, RenderPhotoUpload);
            builder.CloseElement();
            builder.CloseElement();

            RenderPanel(builder, 176, "Section_Mail", RenderMailSection);

            // Peer-org users get no password panel at all, rather than a disabled one.
            if (!_isPeerOrgUser)
            {
                RenderPanel(builder, 225, "Section_Password", RenderPasswordSection);
            }

            // The chosen provider is written into _model and is sent with the main submit.
            builder.OpenComponent<TwoFactorAuth>(265);
            builder.AddComponentParameter(266, "UserId", _model.UserId);
            builder.AddComponentParameter(267, "HasAuthOtpSecret", _model.HasAuthenticatorOtpSecret);
            builder.AddComponentParameter(268, "UseDropdownSelector", true);
            builder.AddComponentParameter(269, "TwoFactor", _model.TwoFactorProvider);
            builder.AddComponentParameter(270, "TwoFactorChanged", EventCallback.Factory.Create<TwoFactorProviderUi?>(this, value => _model.TwoFactorProvider = value));
            builder.CloseComponent();

            builder.OpenComponent<TwoFactorQrCode>(272);
            builder.AddComponentParameter(273, "UserId", _model.UserId);
            builder.AddComponentParameter(274, "UsePeerEditLayout", true);
            builder.AddComponentParameter(275, "HasAuthOtpSecret", _model.HasAuthenticatorOtpSecret);
            // The QR component reports back whether a secret now exists; the same flag feeds
            // TwoFactorAuth above on the next render.
            builder.AddComponentParameter(276, "HasAuthOtpSecretChanged", EventCallback.Factory.Create<bool>(this, value => _model.HasAuthenticatorOtpSecret = value));
            builder.CloseComponent();

            builder.OpenComponent<AiApiKey>(278);
            builder.AddComponentParameter(279, "UserId", _model.UserId);
            builder.AddComponentParameter(280, "CanGenerate", _showAiApiKey);
            builder.CloseComponent();

            // Shown only when Microsoft sign-in is enabled, and disabled for peer-org users.
            if (_isMsExternalLoginEnabled)
            {
                builder.OpenComponent<AccountExternalLoginComponentFor>(281);
                builder.AddComponentParameter(282, "UserId", _model.UserId);
                builder.AddComponentParameter(283, "Disabled", _isPeerOrgUser);
                builder.AddComponentParameter(284, "RequireExternalLogin", _model.RequireExternalLogin);
                builder.AddComponentParameter(285, "RequireExternalLoginChanged", EventCallback.Factory.Create<bool>(this, value => _model.RequireExternalLogin = value));
                builder.CloseComponent();
            }

            // Appears only in the id-1 case set in LoadAsync; the expression lets the component
            // address the PAMIdentity field in the form's validation.
            if (_pamSettingsVisible)
            {
                builder.OpenComponent<PrivilegedAccessComponentFor>(286);
                builder.AddComponentParameter(287, "Visible", true);
                builder.AddComponentParameter(288, "Disabled", _isPeerOrgUser);
                builder.AddComponentParameter(289, "PAMIdentity", _model.PAMIdentity);
                builder.AddComponentParameter(290, "PAMIdentityChanged", EventCallback.Factory.Create<string>(this, value => _model.PAMIdentity = value));
                builder.AddComponentParameter(291, "PAMIdentityExpression", (Expression<Func<string>>)(() => _model.PAMIdentity));
                builder.AddComponentParameter(292, "PAMIdentityGroups", _model.PAMIdentityGroups);
                builder.AddComponentParameter(293, "PAMIdentityGroupsChanged", EventCallback.Factory.Create<List<string>>(this, value => _model.PAMIdentityGroups = value));
                builder.CloseComponent();
            }

            RenderPanel(builder, 294, "ContactInformation", RenderContactSection);
            RenderPanel(builder, 315, "DisplayPreferences", RenderDisplaySection);

            builder.CloseElement();

            builder.OpenElement(353, "div");
            builder.AddAttribute(354, "class", "ma-actions");
            builder.AddAttribute(355, CssScope);
            builder.OpenComponent<SubmitButtonsPanel>(356);
            builder.AddComponentParameter(357, "ClearContainerStyle", true);
            builder.AddComponentParameter(358, "ShowSaveButton", true);
            builder.AddComponentParameter(359, "SaveButtonText", L("SaveChanges"));
            builder.AddComponentParameter(360, "CompactSaveButtonText", L("Submit"));
            builder.AddComponentParameter(361, "IsSaveLoading", _isSaving);
            // The save button shows a spinner while HandleSubmit runs and is disabled while an
            // image upload is in progress.
            builder.AddComponentParameter(362, "IsSaveButtonDisabled", _userImageUploading);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Two-way binds the photo id, thumbnail id and uploading flag; the thumbnail callback
        /// takes a nullable int, while the photo callback takes a plain int.
        /// </summary>
        private void RenderPhotoUpload(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ImageUploadExt>(166);
            builder.AddComponentParameter(167, "IsSaveThumbnail", true);
            builder.AddComponentParameter(168, "Disabled", _isPeerOrgUser);
            builder.AddComponentParameter(169, "FileId", _model.PhotoFileId);
            builder.AddComponentParameter(170, "FileIdChanged", EventCallback.Factory.Create<int>(this, value => _model.PhotoFileId = value));
            builder.AddComponentParameter(171, "ThumbnailFileId", _model.ThumbnailFileId);
            builder.AddComponentParameter(172, "ThumbnailFileIdChanged", EventCallback.Factory.Create<int?>(this, value => _model.ThumbnailFileId = value));
            builder.AddComponentParameter(173, "Uploading", _userImageUploading);
            builder.AddComponentParameter(174, "UploadingChanged", EventCallback.Factory.Create<bool>(this, value => _userImageUploading = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// Email and secondary email use the shared text editor, and the mail format dropdown goes
        /// through MailFormatChanged. The billing email field appears only with a customer profile,
        /// and its label expression points at this page's EcommerceEmail rather than at the model.
        /// </summary>
        private void RenderMailSection(RenderTreeBuilder builder)
        {
            RenderDescription(builder, 184, "Section_MailDescription");

            builder.OpenElement(189, "div");
            builder.AddAttribute(190, "class", "ma-fields-grid");
            builder.AddAttribute(191, CssScope);
            RenderField(builder, 192, "ma-field", () => _model.Email, TextEditor(_model.Email, value => _model.Email = value));
            RenderField(builder, 203, "ma-field", () => _model.SecondaryEmail, TextEditor(_model.SecondaryEmail, value => _model.SecondaryEmail = value));
            RenderField(builder, 214, "ma-field-wide", () => _model.MailFormat, editor =>
            {
                editor.OpenComponent<EnumDropdownSelector<MailFormatUi>>(220);
                editor.AddComponentParameter(221, "Class", "styled-as-input");
                editor.AddComponentParameter(222, "Value", _model.MailFormat);
                editor.AddComponentParameter(223, "ValueChanged", EventCallback.Factory.Create<MailFormatUi?>(this, MailFormatChanged));
                editor.AddComponentParameter(224, "Disabled", _isPeerOrgUser);
                editor.CloseComponent();
            });
            if (_hasCustomerProfile)
            {
                RenderField(builder, 215, "ma-field", () => EcommerceEmail, TextEditor(EcommerceEmail, value => EcommerceEmail = value));
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The change-password button has the plain button type, so clicking it calls
        /// ChangePassword without submitting the surrounding EditForm; its spinner follows
        /// _isPasswordChanging.
        /// </summary>
        private void RenderPasswordSection(RenderTreeBuilder builder)
        {
            RenderDescription(builder, 233, "Section_PasswordDescription");

            builder.OpenElement(238, "div");
            builder.AddAttribute(239, "class", "ma-fields-grid");
            builder.AddAttribute(240, CssScope);
            builder.OpenElement(241, "div");
            builder.AddAttribute(242, "class", "ma-field-wide ma-password");
            builder.AddAttribute(243, CssScope);

            builder.OpenComponent<PasswordComponentFor>(244);
            builder.AddComponentParameter(245, "UserId", (int?)_model.UserId);
            builder.AddComponentParameter(246, "PasswordPolicyType", PasswordPolicyType.Customer);
            builder.AddComponentParameter(247, "GeneratePasswordButtonStyle", ButtonStyle.Outline);
            builder.AddComponentParameter(248, "GeneratePasswordIconClass", "brilalin-refresh");
            builder.AddComponentParameter(249, "IsPasswordGenerate", true);
            builder.AddComponentParameter(250, "Password", _model.Password);
            builder.AddComponentParameter(251, "PasswordChanged", EventCallback.Factory.Create<string>(this, value => _model.Password = value));
            // These expressions let the password component tie each input to its model field for
            // validation messages.
            builder.AddComponentParameter(252, "PasswordExpression", (Expression<Func<string>>)(() => _model.Password));
            builder.AddComponentParameter(253, "ConfirmPassword", _model.ConfirmPassword);
            builder.AddComponentParameter(254, "ConfirmPasswordChanged", EventCallback.Factory.Create<string>(this, value => _model.ConfirmPassword = value));
            builder.AddComponentParameter(255, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => _model.ConfirmPassword));
            builder.AddAttribute(256, "ActionsContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(257);
                actions.AddComponentParameter(258, "Type", ButtonType.Button);
                actions.AddComponentParameter(259, "Style", ButtonStyle.Primary);
                actions.AddComponentParameter(260, "IconClass", "brilalin-lock");
                actions.AddComponentParameter(261, "OnClick", EventCallback.Factory.Create(this, ChangePassword));
                actions.AddComponentParameter(262, "IsLoading", _isPasswordChanging);
                actions.AddAttribute(263, "ChildContent", (RenderFragment)(content => content.AddContent(264, L("ChangePassword"))));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Hands the model's Address object to AddressEditor with only the ContactAddressFields
        /// parts visible; no change callback is passed from here.
        /// </summary>
        private void RenderContactSection(RenderTreeBuilder builder)
        {
            RenderDescription(builder, 302, "Section_ContactDescription");

            builder.OpenElement(307, "div");
            builder.AddAttribute(308, "class", "ma-fields-grid ma-address-grid");
            builder.AddAttribute(309, CssScope);
            builder.OpenComponent<AddressEditor>(310);
            builder.AddComponentParameter(311, "Model", _model.Address);
            builder.AddComponentParameter(312, "VisibleFields", ContactAddressFields);
            builder.AddComponentParameter(313, "Disabled", _isPeerOrgUser);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The language selector gets only display options from this page: its label is tied to
        /// _model.Language, but no value or callback is passed. Items per page goes through
        /// ItemsPerPageChanged.
        /// </summary>
        private void RenderDisplaySection(RenderTreeBuilder builder)
        {
            RenderDescription(builder, 323, "Section_DisplayDescription");

            builder.OpenElement(328, "div");
            builder.AddAttribute(329, "class", "ma-fields-grid");
            builder.AddAttribute(330, CssScope);
            RenderField(builder, 331, "ma-field", () => _model.Language, editor =>
            {
                editor.OpenComponent<LanguageSelector>(337);
                editor.AddComponentParameter(338, "UseDropdownSelector", true);
                editor.AddComponentParameter(339, "Disabled", _isPeerOrgUser);
                editor.CloseComponent();
            });
            RenderField(builder, 341, "ma-field", () => _model.ItemsPerPage, editor =>
            {
                editor.OpenComponent<EnumDropdownSelector<ItemsPerPage>>(347);
                editor.AddComponentParameter(348, "Class", "styled-as-input");
                editor.AddComponentParameter(349, "Value", _model.ItemsPerPage);
                editor.AddComponentParameter(350, "ValueChanged", EventCallback.Factory.Create<ItemsPerPage?>(this, ItemsPerPageChanged));
                editor.AddComponentParameter(351, "Disabled", _isPeerOrgUser);
                editor.CloseComponent();
            });
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps a body fragment in a CollapsedPanel with a localized header. The region gives each
        /// call its own sequence space, so the inner numbers 0 to 6 repeat safely for every panel;
        /// only the caller's sequence must differ between call sites.
        /// </summary>
        private void RenderPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "ThinLayout", false);
            builder.AddComponentParameter(2, "Bordered", false);
            builder.AddComponentParameter(3, "Class", "ma-panel");
            builder.AddComponentParameter(4, "BodyClass", "ma-panel-body");
            builder.AddAttribute(5, "Header", (RenderFragment)(header => header.AddContent(0, L(headerKey))));
            builder.AddAttribute(6, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Paragraph of localized text at the top of a section, scoped in its own region like
        /// RenderPanel.
        /// </summary>
        private void RenderDescription(RenderTreeBuilder builder, int sequence, string key)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "ma-section-description");
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, L(key));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Puts the editor inside EditorWithLabelFor, which receives the field expression as For,
        /// within a div with the given class. TValue is inferred from the expression, so a nullable
        /// enum field yields an EditorWithLabelFor of that nullable type.
        /// </summary>
        private void RenderField<TValue>(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<TValue>> field, RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<EditorWithLabelFor<TValue>>(3);
            builder.AddComponentParameter(4, "For", field);
            builder.AddAttribute(5, "ChildContent", editor);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a fragment that renders a string TextInput. It shows the value passed when the
        /// fragment was built, so callers rebuild it on each render to show current data. The input
        /// is disabled for peer-org users.
        /// </summary>
        private RenderFragment TextEditor(string value, Action<string> setValue) => editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            editor.AddComponentParameter(1, "Disabled", _isPeerOrgUser);
            editor.AddComponentParameter(2, "Value", value);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            editor.CloseComponent();
        };
    }
}

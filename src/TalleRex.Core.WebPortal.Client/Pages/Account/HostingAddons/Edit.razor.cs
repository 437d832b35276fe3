/*
 * Routed page for creating, copying, importing or editing a hosting add-on, chosen from the id,
 * userId and action query values. On initialization it loads the current user. Users with the
 * UserTh role get an error toast and are sent home. For anyone else a flag is set, and the page
 * then swaps its shell for EditComponent. Until then, or after a failure, a PageContainerExt shell
 * is shown. Its body is a spinner or an error panel whose Retry reruns initialization and whose
 * Cancel returns to the add-on index for the same user.
 */
using System;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.HostingAddons.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Users;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Validators;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingAddons
{
    [Authorize]
    [Authorize(Policy = "AccessToHostingAddOns")]
    [Layout(typeof(MainLayout))]
    [Route("/account/hosting-addons/create")]
    [Route("/account/hosting-addons/edit")]
    public class Edit : ComponentBase
    {
        /// <summary>
        /// Added as a bare attribute to every element this class builds by hand, including inside
        /// the raw markup string, so scoped styles can target them.
        /// </summary>
        private const string CssScope = "b-cvm2v7kho3";

        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private AuthStateProvider Auth { get; set; }

        /// <summary>
        /// Absent means create. Present together with a Copy or Import action, the page still
        /// counts as a creation flow.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int? Id { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Compared case-insensitively with "Copy" and "Import". Any other value, including null,
        /// means a plain create or edit.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "action")]
        public string Action { get; set; } = null!;

        /// <summary>
        /// Starts true so the first render, which happens before OnInitializedAsync finishes, shows
        /// the spinner rather than an empty shell.
        /// </summary>
        private bool _isInitializing = true;
        private bool _isRedirecting;
        private bool _canRenderEditor;
        /// <summary>
        /// Null means no failure. A non-null message switches the shell body to the error panel.
        /// </summary>
        private string _initializationError;

        private bool IsCopy => string.Equals(Action, "Copy", StringComparison.OrdinalIgnoreCase);
        private bool IsImport => string.Equals(Action, "Import", StringComparison.OrdinalIgnoreCase);
        private bool IsCopyOrImport => IsCopy || IsImport;
        /// <summary>
        /// Example: Id=5 with action "copy" gives true, so the page uses the add control, Write
        /// access and "CopyPageTitle". Id=5 with no action gives false, which means edit.
        /// </summary>
        private bool IsCreationFlow => !Id.HasValue || IsCopyOrImport;
        /// <summary>
        /// If any of the three values changes, the key differs and EditComponent is recreated
        /// instead of reused with new parameters.
        /// </summary>
        private (int UserId, int? Id, string Action) EditorKey => (UserId, Id, Action);
        private string PageClass => IsCreationFlow
            ? "hosting-addon-page hosting-addon-page--create"
            : "hosting-addon-page hosting-addon-page--edit";
        private Consts.Control PageControl => IsCreationFlow
            ? Consts.Control.HostingAddons_Add
            : Consts.Control.HostingAddons_Edit;
        /// <summary>
        /// Creating needs write access, while viewing an existing add-on only needs read access.
        /// </summary>
        private AuthAccessType PageAccess => IsCreationFlow
            ? AuthAccessType.Write
            : AuthAccessType.Read;

        /// <summary>
        /// The default title passed in is ignored. Copy is checked before Import, then create, and
        /// edit is the fallback.
        /// </summary>
        private string GetShellTitle(string defaultTitle)
        {
            var key = IsCopy ? "CopyPageTitle"
                : IsImport ? "ImportPageTitle"
                : IsCreationFlow ? "CreatePageTitle"
                : "EditPageTitle";
            return LocalizationHelper.Localize<Edit>(this, key, null);
        }

        protected override async Task OnInitializedAsync()
        {
            await InitializePageAsync();
        }

        /// <summary>
        /// Every flag is reset first so that a Retry from the error panel goes back to the loading
        /// state and drops the old message.
        /// </summary>
        private async Task InitializePageAsync()
        {
            _isInitializing = true;
            _isRedirecting = false;
            _canRenderEditor = false;
            _initializationError = null;

            try
            {
                var currentUser = await Auth.GetCurrentUser();

                // Marking the page as redirecting keeps the spinner visible while the toast and
                // navigation run, and the editor is never enabled.
                if (currentUser.Role == UserRoleUi.UserTh)
                {
                    _isRedirecting = true;
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<Edit>(this, "UnauthorizedAccess", null), null, 5000);
                    NavManager.NavigateTo(UrlInfoAddressHelper.Home);
                    return;
                }

                // This is the only path that enables the editor.
                _canRenderEditor = true;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the toast or navigation in the redirect
                // branch, leaves the editor disabled and shows the error panel.
                _isRedirecting = false;
                _initializationError = LocalizationHelper.Localize<Edit>(this, "InitializationErrorDescription", null);
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Runs on every path. In the redirect case the redirecting flag still keeps the
                // spinner shown.
                _isInitializing = false;
            }
        }

        private void NavigateBack()
        {
            NavManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.HostingAddons_Index, UserId));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", PageClass);
            builder.AddAttribute(2, CssScope);

            // The editor replaces the shell completely, so the shell only appears while loading,
            // redirecting or failed.
            if (_canRenderEditor)
            {
                builder.OpenComponent<EditComponent>(3);
                builder.AddComponentParameter(4, "Action", Action);
                builder.AddComponentParameter(5, "Id", Id);
                builder.AddComponentParameter(6, "UserId", UserId);
                // The key is set inside the component frame so that Blazor compares it against the
                // previous render's EditComponent.
                builder.SetKey(EditorKey);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<PageContainerExt>(10);
                builder.AddComponentParameter(11, "Control", PageControl);
                builder.AddComponentParameter(12, "GetTitle", new Func<string, string>(GetShellTitle));
                builder.AddComponentParameter(13, "ShowSpinner", false);
                builder.AddComponentParameter(14, "Class", "hosting-addon-shell-container");
                builder.AddComponentParameter(15, "AccessControl", Consts.Control.HostingAddons_Index);
                // The cast makes the parameter value match a nullable access type.
                builder.AddComponentParameter(16, "Access", (AuthAccessType?)PageAccess);
                builder.AddComponentParameter(17, "ContainerClass", "");
                builder.AddComponentParameter(18, "BodyClass", "panel-content");
                // A method group converted to RenderFragment, so the shell body is rebuilt from
                // the current flags on each render.
                builder.AddAttribute(19, "ChildContent", (RenderFragment)RenderShellContent);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void RenderShellContent(RenderTreeBuilder builder)
        {
            // Loading is checked before the error. If neither applies, the body renders nothing.
            if (_isInitializing || _isRedirecting)
            {
                RenderLoading(builder);
                return;
            }

            if (_initializationError != null)
            {
                RenderError(builder);
            }
        }

        /// <summary>
        /// Sequence numbers restart at zero because this runs in the ChildContent fragment's own
        /// builder.
        /// </summary>
        private void RenderLoading(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hosting-addon-page-loading");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.AddAttribute(4, CssScope);
            builder.OpenComponent<Spinner>(5);
            builder.AddComponentParameter(6, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderError(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hosting-addon-page-error");
            builder.AddAttribute(2, "role", "alert");
            builder.AddAttribute(3, CssScope);
            // Raw markup skips the builder's attribute handling, so the scope attribute is
            // interpolated into each tag by hand.
            builder.AddMarkupContent(4,
                $"<span class=\"hosting-addon-page-error-icon\" aria-hidden=\"true\" {CssScope}><i class=\"brilalin-danger\" {CssScope}></i></span>");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "hosting-addon-page-error-content");
            builder.AddAttribute(7, CssScope);

            builder.OpenElement(8, "h3");
            builder.AddAttribute(9, CssScope);
            builder.AddContent(10, LocalizationHelper.Localize<Edit>(this, "InitializationErrorTitle", null));
            builder.CloseElement();

            builder.OpenElement(11, "p");
            builder.AddAttribute(12, CssScope);
            builder.AddContent(13, _initializationError);
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "hosting-addon-page-error-actions");
            builder.AddAttribute(16, CssScope);

            builder.OpenComponent<Button>(17);
            builder.AddComponentParameter(18, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(19, "IconClass", "brilalin-refresh");
            // The callback targets this component, so the page re-renders after the
            // reinitialization task completes.
            builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, InitializePageAsync));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Retry", null))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(22);
            builder.AddComponentParameter(23, "Style", ButtonStyle.Secondary);
            // Leaves the page for the add-on index of the same user rather than retrying.
            builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, NavigateBack));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Cancel", null))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

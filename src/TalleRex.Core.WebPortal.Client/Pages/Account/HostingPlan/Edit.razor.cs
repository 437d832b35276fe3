/*
 * Serves both creating and editing a hosting plan, checking the current user before handing the
 * work to the editor component. OnInitializedAsync runs InitializePageAsync, which resets four
 * state fields and loads the user. A customer gets an error toast and is sent to the home URL, any
 * other user sets _canRenderEditor, and a thrown exception stores a localized error message.
 * BuildRenderTree reads those fields. It emits either EditComponent, keyed by the query
 * parameters, or a page shell holding a spinner or an error panel. The panel's Retry button reruns
 * InitializePageAsync, so every attempt starts from the same reset state.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan
{
    [Authorize]
    [Authorize(Policy = "AccessToHostingPlans")]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/account/hosting-plans/edit")]
    [Route("/account/hosting-plans/create")]
    public class Edit : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute on every element this page builds, including inside the
        /// raw markup string, so styles scoped to that attribute name match them.
        /// </summary>
        private const string CssScope = "b-bye9nh4y9w";

        /// <summary>
        /// Starts true so the first render, made before the user lookup finishes, shows the spinner
        /// rather than an empty shell.
        /// </summary>
        private bool _isInitializing = true;
        /// <summary>
        /// Keeps the spinner up while navigation to the home URL is pending, even after
        /// _isInitializing is cleared in the finally block.
        /// </summary>
        private bool _isRedirecting;
        /// <summary>
        /// Once true, the editor replaces the whole shell on the next render.
        /// </summary>
        private bool _canRenderEditor;
        /// <summary>
        /// A non-null value makes the shell show the error panel with this text.
        /// </summary>
        private string _initializationError;

        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] AuthStateProvider Auth { get; set; }

        [SupplyParameterFromQuery(Name = "id")]
        [Parameter]
        public int? Id { get; set; }

        [SupplyParameterFromQuery(Name = "userId")]
        [Parameter]
        public int UserId { get; set; }

        [SupplyParameterFromQuery(Name = "action")]
        [Parameter]
        public string Action { get; set; }

        private bool IsCopy => string.Equals(Action, "Copy", StringComparison.OrdinalIgnoreCase);
        private bool IsImport => string.Equals(Action, "Import", StringComparison.OrdinalIgnoreCase);
        private bool IsCopyOrImport => IsCopy || IsImport;
        /// <summary>
        /// True when there is no positive Id, or when the action is Copy or Import whatever the Id.
        /// For example, id=5&amp;action=copy is a creation, id=5 alone is an edit and id=0 is a
        /// creation.
        /// </summary>
        private bool IsCreationFlow => Id == null || Id <= 0 || IsCopyOrImport;
        /// <summary>
        /// Passed to SetKey, so a change in any of the three query values makes Blazor discard and
        /// recreate EditComponent instead of reusing its old state.
        /// </summary>
        private (int UserId, int? Id, string Action) EditorKey => (UserId, Id, Action);
        private string PageClass => IsCreationFlow ? "hosting-plan-page hosting-plan-page--create" : "hosting-plan-page hosting-plan-page--edit";
        private Control PageControl => IsCreationFlow ? Control.HostingPlans_Add : Control.HostingPlans_Edit;
        /// <summary>
        /// Creating requires Write access, while editing an existing plan requires only View.
        /// </summary>
        private AuthAccessType PageAccess => IsCreationFlow ? AuthAccessType.Write : AuthAccessType.View;
        /// <summary>
        /// Ignores its argument and picks the title by precedence: Copy, then Import, then other
        /// creations, then edit.
        /// </summary>
        private string GetShellTitle(string _) => LocalizationHelper.Localize<Edit>(this, IsCopy ? "CopyPageTitle" : IsImport ? "ImportPageTitle" : IsCreationFlow ? "CreatePageTitle" : "EditPageTitle");

        protected override async Task OnInitializedAsync()
        {
            await InitializePageAsync();
        }

        private async Task InitializePageAsync()
        {
            // Resets every flag so that a Retry begins in the loading state, with no stale error
            // or editor flag left over.
            _isInitializing = true;
            _isRedirecting = false;
            _canRenderEditor = false;
            _initializationError = null;

            try
            {
                var user = await Auth.GetCurrentUser();

                // Customers are turned away. The toast is awaited before navigating, and
                // _canRenderEditor stays false, so the editor never renders for them.
                if (user.Role.GetValueOrDefault() == UserRoleUi.Customer)
                {
                    _isRedirecting = true;
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<Edit>(this, "UnauthorizedAccess"));
                    NavManager.NavigateTo(UrlInfoAddressHelper.Home);
                    return;
                }

                _canRenderEditor = true;
            }
            catch (Exception e)
            {
                // Cleared because RenderShellContent checks the loading flags before the error,
                // and a set flag would hide the error panel.
                _isRedirecting = false;
                _initializationError = LocalizationHelper.Localize<Edit>(this, "InitializationErrorDescription");
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                // Runs on every path, so the spinner ends unless _isRedirecting holds it up.
                _isInitializing = false;
            }
        }

        private void NavigateBack()
        {
            // Returns to the hosting plan list for the same UserId.
            var url = UrlInfo.BuildUrl(Control.HostingPlans_Index, UserId);
            NavManager.NavigateTo(url);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", PageClass);
            builder.AddAttribute(2, CssScope);

            if (_canRenderEditor)
            {
                // Sequence numbers 51 to 54 do not overlap with the shell's 3 to 50, so the render
                // diff never confuses the two branches.
                builder.OpenComponent<EditComponent>(51);
                builder.AddComponentParameter(52, "Action", Action);
                builder.AddComponentParameter(53, "Id", Id);
                builder.AddComponentParameter(54, "UserId", UserId);
                builder.SetKey(EditorKey);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<PageContainerExt>(3);
                builder.AddComponentParameter(4, "Control", PageControl);
                builder.AddComponentParameter(5, "GetTitle", (Func<string, string>)GetShellTitle);
                builder.AddComponentParameter(6, "ShowSpinner", false);
                builder.AddComponentParameter(7, "Class", "hosting-plan-shell-container");
                builder.AddComponentParameter(8, "AccessControl", Control.HostingPlans_Index);
                // Cast to the nullable type so the parameter value matches what PageContainerExt
                // expects.
                builder.AddComponentParameter(9, "Access", (AuthAccessType?)PageAccess);
                builder.AddComponentParameter(10, "ContainerClass", "");
                builder.AddComponentParameter(11, "BodyClass", "panel-content");
                builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderShellContent);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void RenderShellContent(RenderTreeBuilder builder)
        {
            // Loading and redirecting take precedence over any error, so the panel only appears
            // once both flags are false.
            if (_isInitializing || _isRedirecting)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "hosting-plan-page-loading");
                builder.AddAttribute(15, "role", "status");
                builder.AddAttribute(16, "aria-live", "polite");
                builder.AddAttribute(17, CssScope);
                builder.OpenComponent<Spinner>(18);
                builder.AddComponentParameter(19, "DisplayLabel", true);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // When the page is neither loading nor in error, the shell body stays empty.
            if (_initializationError == null)
                return;

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "hosting-plan-page-error");
            builder.AddAttribute(22, "role", "alert");
            builder.AddAttribute(23, CssScope);
            // The scope attribute is concatenated into the string because AddMarkupContent emits
            // raw markup as-is.
            builder.AddMarkupContent(24, "<span class=\"hosting-plan-page-error-icon\" aria-hidden=\"true\" " + CssScope + "><i class=\"brilalin-danger\" " + CssScope + "></i></span>\n");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "hosting-plan-page-error-content");
            builder.AddAttribute(27, CssScope);

            builder.OpenElement(28, "h3");
            builder.AddAttribute(29, CssScope);
            builder.AddContent(30, LocalizationHelper.Localize<Edit>(this, "InitializationErrorTitle"));
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n");

            builder.OpenElement(32, "p");
            builder.AddAttribute(33, CssScope);
            builder.AddContent(34, _initializationError);
            builder.CloseElement();
            builder.AddMarkupContent(35, "\n");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "hosting-plan-page-error-actions");
            builder.AddAttribute(38, CssScope);

            builder.OpenComponent<Button>(39);
            builder.AddComponentParameter(40, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(41, "IconClass", "brilalin-refresh");
            // Retry reruns the whole initialization, which first resets the flags, so the spinner
            // replaces the panel while the user lookup repeats.
            builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create(this, InitializePageAsync));
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(content => content.AddContent(44, LocalizationHelper.Localize<Edit>(this, "Retry"))));
            builder.CloseComponent();
            builder.AddMarkupContent(45, "\n");

            builder.OpenComponent<Button>(46);
            builder.AddComponentParameter(47, "Style", ButtonStyle.Secondary);
            // Cancel leaves through NavigateBack to the plan list.
            builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, NavigateBack));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(content => content.AddContent(50, LocalizationHelper.Localize<Edit>(this, "Cancel"))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

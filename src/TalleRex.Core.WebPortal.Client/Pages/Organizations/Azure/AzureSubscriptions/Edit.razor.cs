/*
 * Blazor page that loads one Azure subscription, picked by the orgItemId, packageId and id query
 * values, and saves its security profile policy. On initialization LoadEditorAsync fetches the
 * model and then its security contact e-mails; a failed model fetch sets _loadingError, and
 * RetryLoading reruns the same load. HandleSubmit validates through _editForm, sends the edited
 * Model to the controller, and for save-and-exit navigates back to the subscription list. The
 * _isLoading and _isUpdating flags track the page's loading and saving phases, and the computed
 * properties turn the model into display text with fallbacks for a missing model or missing
 * values.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSubscriptions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/azure/azure-subscriptions/edit")]
    public partial class Edit : ComponentBase
    {
        /// <summary>
        /// Starts true so the page is in the loading state from its first render until the finally
        /// block in LoadEditorAsync clears it.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// True while a save is running; HandleSubmit returns at once while it is set, so a
        /// repeated click cannot start a second update.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// Records which footer action started the most recent save.
        /// </summary>
        private bool _saveAndExit;
        /// <summary>
        /// Null means the last load succeeded; a failed model fetch sets it to a localized message.
        /// </summary>
        private string _loadingError;
        private EditForm _editForm;

        [Inject]
        public IJSRuntime Js { get; set; }

        [Inject]
        public IAzureSubscriptionsController AzureSubscriptionsController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// A missing query value leaves the int parameters at 0 and SubscriptionId null, and these
        /// values go to the controller unchanged.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public string SubscriptionId { get; set; }

        // Initializes the subscription editor route when Blazor activates the component.
        protected override async Task OnInitializedAsync()
        {
            // Loads subscription data before the page becomes interactive.
            await LoadEditorAsync();

            // Runs only after the load has finished, whether it succeeded or failed.
            await base.OnInitializedAsync();
        }

        private AzureSubscriptionModel Model { get; set; }

        private string SubscriptionTitle =>
            !string.IsNullOrWhiteSpace(Model?.FriendlyName)
                ? Model.FriendlyName
                : LocalizationHelper.Localize<Edit>(this, "UnnamedSubscription");

        /// <summary>
        /// Uses StatusStr when it has text, otherwise the enum name of State, and an empty string
        /// when Model is null; for example, an empty StatusStr with State Active gives "Active".
        /// </summary>
        private string StatusText =>
            !string.IsNullOrWhiteSpace(Model?.StatusStr)
                ? Model.StatusStr
                : Model?.State.ToString() ?? string.Empty;

        /// <summary>
        /// Trim removes the trailing space when BillingCurrency is empty, so a budget of 100 with
        /// no currency shows "100".
        /// </summary>
        private string BudgetText =>
            Model?.Budget.HasValue == true
                ? $"{Model.Budget} {Model.BillingCurrency}".Trim()
                : LocalizationHelper.Localize<Edit>(this, "BudgetNotSet");

        /// <summary>
        /// Reuses the current package and organization item ids so the link stays within the same
        /// organization.
        /// </summary>
        private string AzureSettingsUrl =>
            UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_OrganizationSettingsO365Settings,
                packageId: PackageId,
                orgItemId: OrgItemId);

        /// <summary>
        /// False while Model is null, so the badge shows the inactive style during loading and
        /// after a failed load.
        /// </summary>
        private bool IsActive => Model?.State == MosSubscriptionStateUi.Active;

        private string StatusBadgeClass =>
            IsActive ? "asd-status asd-status--active" : "asd-status asd-status--inactive";

        private string StatusBadgeIcon =>
            IsActive ? "brilalin-check" : "brilalin-cross";

        // Retrieves the subscription model and its security contact e-mails.
        private async Task LoadEditorAsync()
        {
            // Clears the previous state first, so a retry does not show an earlier error or stale
            // model while it runs.
            _isLoading = true;
            _loadingError = null;
            Model = null;

            try
            {
                Model = await AzureSubscriptionsController.GetAzureSubscriptionModel(
                    OrgItemId,
                    SubscriptionId,
                    PackageId);

                // Runs only after the model fetch succeeds, because it writes into Model.
                await LoadSecurityContactEmailsAsync();
            }
            catch (Exception exception)
            {
                _loadingError = LocalizationHelper.Localize<Edit>(this, "LoadingError");
                // Model stays null here when the model fetch itself threw.
                await ErrorHelper.ToastError(Js, exception);
            }
            finally
            {
                // Clears the loading flag on both success and failure, so the error text can
                // replace the loading state.
                _isLoading = false;
            }
        }

        // Retries the initial subscription load after a controller or network failure.
        private Task RetryLoading() => LoadEditorAsync();

        // Retrieves security contacts separately; a failure here only shows a warning.
        private async Task LoadSecurityContactEmailsAsync()
        {
            try
            {
                // If this call throws, SecurityContactEmails keeps the value that came with the
                // model.
                Model.SecurityContactEmails =
                    await AzureSubscriptionsController.GetSecurityContactEmails(OrgItemId, SubscriptionId);
            }
            catch (Exception exception)
            {
                await JsHelper.ToastWarning(Js, exception.Message, null, 5000);
            }
        }

        // Prevents the browser's implicit keyboard submit from interfering with explicit save actions.
        private static Task IgnoreImplicitSubmit(EditContext context) => Task.CompletedTask;

        // Saves the same editable model from either the normal save or save-and-exit footer action.
        private async Task HandleSubmit(bool saveAndExit)
        {
            // Does nothing while there is no model or a save is already running.
            if (Model == null || _isUpdating)
                return;

            _saveAndExit = saveAndExit;
            _isUpdating = true;

            try
            {
                // When validation fails the method returns without a toast, and the finally block
                // still clears _isUpdating.
                if (!await _editForm.Validate())
                    return;

                try
                {
                    // Any exception from the update, the success toast or Exit is caught by the
                    // inner catch and shown as the warning below. The outer catch handles failures
                    // of validation.
                    await AzureSubscriptionsController.UpdateSecurityProfilePolicy(OrgItemId, SubscriptionId, Model);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "SavedSuccess"));

                    if (saveAndExit)
                        Exit();
                }
                catch
                {
                    // A failed policy update is reported as a warning rather than as an error dialog.
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<Edit>(this, "MOS_UPDATE_SECURITY_POLICY"), null, 5000);
                }
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(Js, exception);
            }
            finally
            {
                // Always clears the flag, including after the early return on failed validation.
                _isUpdating = false;
            }
        }

        // Returns to the organization's subscription list.
        private void Exit() =>
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_AzureSubscriptions,
                packageId: PackageId,
                orgItemId: OrgItemId));

        // Keeps optional read-only identity fields visually complete when the backend has no value.
        private string ValueOrDash(string value) =>
            !string.IsNullOrWhiteSpace(value) ? value : "—";

        // Formats nullable dates, showing a dash when no date is set.
        private string FormatDate(DateTime? value) =>
            value.HasValue && value.Value != default
                ? value.Value.ToString("g")
                : "—";
    }
}

/*
 * A routed page, limited to signed-in users, for restoring a backup into a package or a user
 * account named in the query string. On load it fetches the package to show its name and toggles a
 * loading flag around the request. The restore action first validates the form, then asks the user
 * to confirm. Only then does it send the model to the backup controller. Any exception during load
 * or restore is shown as an error toast rather than thrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Backup;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/space-statistics/restore")]
    public partial class Restore : ComponentBase
    {
        /// <summary>
        /// Read from the query string; it is only passed to the backup call when PackageId is -1.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Inject] private IBackupController BackupController { get; set; }
        [Inject] private CommonJS CommonJs { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private IPackageController PackageController { get; set; }

        /// <summary>
        /// Bound to the edit form; it holds the chosen backup location sent with the restore
        /// request.
        /// </summary>
        private BackupLocationsEntryUi _model = new();
        private EditForm _form;
        private bool _isLoading;
        /// <summary>
        /// The fetched package's name, or an empty string when the package comes back null.
        /// </summary>
        private string _modeValue;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;

                var package = await PackageController.GetPackage(PackageId);
                _modeValue = package?.PackageName ?? "";

                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JsRuntime, e);
            }
            finally
            {
                // The finally block clears the flag even when the fetch fails, so the page never
                // stays in its loading state.
                _isLoading = false;
            }
        }

        private async Task RestoreAction()
        {
            try
            {
                // Validation needs both the model and a rendered form; if either is missing,
                // nothing is sent and no prompt appears.
                var isValid = _model != null && _form is not null;

                if (isValid)
                {
                    isValid = await _form.Validate();
                }

                // The confirmation dialog runs only after the form validates, and declining it
                // skips the request.
                if (isValid && await JsRuntime.Confirm($"{LocalizationHelper.Localize<Restore>(this, "RestoreConfirmation")}"))
                {
                    // A PackageId of -1 marks a user-level restore. For example, userId=5 with
                    // packageId=-1 sends (5, -1, 0, 0, model), while packageId=12 sends (0, 12, 0,
                    // 0, model).
                    await BackupController.Restore(PackageId == -1 ? UserId : 0, PackageId, 0, 0, _model);

                    await JsRuntime.ToastSuccess();
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JsRuntime, e);
            }
        }
    }
}

/*
 * Page component that prepares and runs a space backup for a user or package. On initialization it
 * fetches the backup content summary and the package, then fills a default backup model. Its file
 * name combines a fixed prefix, the package name and the current date, and the user's role decides
 * whether the delete option is shown. BackupAction later submits that model after form validation
 * and a browser confirmation. Any failure in either step is shown as an error toast instead of
 * propagating.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Backup;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools;
[Layout(typeof(MainLayout))]
[Authorize]
[Route("/account/space-statistics/backup")]
public partial class Backup : ComponentBase
{
    private BackupSummaryEntryUi? _backupSummary;

    private BackupEntryUi? _model;

    private bool _isLoading;

    private bool _deleteBackupCheckboxVisible;

    private const string FilePrefix = "SpaceBackup";

    private string? _modeValue;

    private EditForm? _form;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            _backupSummary = await BackupController.GetBackupContentSummary(UserId, PackageId,
                serviceId: 0,
                serverId: 0);

            // Invariant culture gives eight digits, day then month then four-digit year, with no
            // separators, whatever the browser locale.
            string currentDate = DateTime.Now.ToString("ddMMyyyy", CultureInfo.InvariantCulture);

            PackageDetailsUi? packageDetails = await PackageController.GetPackage(PackageId);

            // A missing package yields an empty name, so the file name still formats, with an
            // empty middle part.
            _modeValue = packageDetails?.PackageName ?? "";

            _model = new BackupEntryUi()
            {
                DeleteBackup = true,
                BackupFileName = string.Format(CultureInfo.InvariantCulture,
                LocalizationHelper.Localize<Backup>(this, "BackupFileNamePattern"),
                FilePrefix,
                _modeValue,
                currentDate)
            };

            UserUi userInfo = await UsersController.GetUserInfo(UserId);

            // Only the Reseller role sees the checkbox; other users keep the default DeleteBackup
            // of true.
            _deleteBackupCheckboxVisible = userInfo.Role is UserRoleUi.Reseller;

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
        finally
        {
            // Runs even after an error, so the loading state never stays stuck.
            _isLoading = false;
        }
    }

    private async Task BackupAction()
    {
        try
        {
            // The && chain short-circuits, so the confirmation dialog appears only once the model
            // and form exist and validation passes.
            if (_model != null && _form != null && await _form.Validate() &&
                await JsHelper.Confirm(JsRuntime,
                    LocalizationHelper.Localize<Backup>(this, "BackupConfirmation")))
            {
                await BackupController.Backup(
                    PackageId == -1 ? UserId : 0, 
                    PackageId, serviceId: 0, serverId: 0, _model);

                await JsHelper.ToastSuccess(JsRuntime);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
    }
}

/*
 * Settings-page control that loads the user's ConnectWise policy into the inherited Model, saves
 * it back on submit, downloads an opportunities Excel template and sends an uploaded Excel report
 * for import. A load failure shows a localized error toast, while a template or import failure
 * shows the exception's own message. IsDownloading is true while either file operation runs.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public partial class ConnectWisePolicy : ControlBase<ConnectWisePolicyUi>
{
    [Inject]
    protected ITalleRexPoliciesController PoliciesController { get; set; }

    [Inject]
    private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private CommonJS CommonJS { get; set; }

    /// <summary>
    /// Bytes of the uploaded Excel report; while this is null, SetOpportunities shows a
    /// not-uploaded error and never calls the controller.
    /// </summary>
    private byte[] _importedReport;
    public bool IsDownloading { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            // Model is loaded before base initialization runs, and if loading throws, base
            // initialization is skipped.
            Model = await PoliciesController.GetConnectWisePolicy(UserId);

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            // Clears the loading flag on both success and failure.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Replaces Model with the policy the controller returns; exceptions are not caught here.
        Model = await PoliciesController.SaveConnectWisePolicy(UserId, Model);
    }

    private async Task GetOpportunitiesTemplate()
    {
        try
        {
            IsDownloading = true;
            var template = await PoliciesController.GetOpportunitiesTemplate();
            // The timestamp uses DateTime's default, culture-dependent string format.
            var filename = $"OpportunitiesTemplate-{DateTime.Now}.xlsx";
            await CommonJS.SaveAs(filename, template);
            IsDownloading = false;
        }
        catch (Exception ex)
        {
            IsDownloading = false;
            await ErrorHelper.ToastError(JS, ex, ex.Message, 5000);
        }
    }

    private async Task SetOpportunities()
    {
        try
        {
            IsDownloading = true;

            if (_importedReport == null)
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize(this, "ExcelNotUploaded", null), null, 5000);
            }
            else if (await PoliciesController.SetOpportunitiesExcelReport(_importedReport) == true)
            {
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "ExcelSuccessfullyImported", null), null, 5000);
            }
            else
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "ExcelWarningImport", null), null, 5000);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, ex.Message, 5000);
        }
        finally
        {
            // Resets the flag on every path, including the early not-uploaded case.
            IsDownloading = false;
        }
    }
}

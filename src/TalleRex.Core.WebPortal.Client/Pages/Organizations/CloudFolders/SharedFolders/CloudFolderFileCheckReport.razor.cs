/*
 * Loads the file check report schedule for one organization item and package when the page opens.
 * If the stored email is empty, it fills in the signed-in user's email. The user can then save
 * that schedule or send the report at once, both using the same model. Both actions and the back
 * link use the OrgItemId and PackageId taken from the query string, and each action shows a
 * localized success or error toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using QueryParameter = Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/cloud-folders/shared-folders/file-check-report")]
public partial class CloudFolderFileCheckReport
{
    /// <summary>
    /// Starts as an empty instance so the form has a model before the schedule loads. It is
    /// replaced by the loaded value, and it keeps its current value if loading throws.
    /// </summary>
    private CloudFolderFileCheckReportModel Model = new();

    /// <summary>
    /// Busy flag for saving, set at the start of SaveSchedule and cleared in its finally block so
    /// it also resets after a failure.
    /// </summary>
    private bool _saveLoading;
    /// <summary>
    /// Busy flag for sending, handled the same way as the save flag but by
    /// SendCloudFolderFileCheckReport.
    /// </summary>
    private bool _sendLoading;
    /// <summary>
    /// Reference to the rendered edit form, used only to validate before sending.
    /// </summary>
    private EditForm _form;

    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public AuthStateProvider AuthStateProvider { get; set; }
    [Inject] public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; }

    /// <summary>
    /// Read from the query string, so a missing value leaves the int at 0.
    /// </summary>
    [Parameter][QueryParameter(Name = "packageId")] public int PackageId { get; set; }
    [Parameter][QueryParameter(Name = "orgItemId")] public int OrgItemId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        try
        {
            Model = await EnterpriseStorageFoldersController.GetCloudFolderFileCheckReportScheduleTask(OrgItemId, PackageId);

            // Uses the current user's email only when none is stored, so a saved address is kept.
            if (string.IsNullOrEmpty(Model.Email))
            {
                var currentUser = await AuthStateProvider.GetCurrentUser();
                Model.Email = currentUser.Email;
            }
        }
        catch (Exception ex)
        {
            // Failures from both the schedule load and the user lookup end up here, and the page
            // keeps whatever model it already had.
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<CloudFolderFileCheckReport>(this, "ErrorGetCloudFolderFileCheckReportScheduleTask"));
        }
    }
    
    private async Task SaveSchedule()
    {
        try
        {
            _saveLoading = true;
            // Saving sends the model without running form validation, unlike the send action.
            await EnterpriseStorageFoldersController.SaveScheduleCloudFolderFileCheckReport(OrgItemId, PackageId, Model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<CloudFolderFileCheckReport>(this, "SuccessSaveScheduleMessage"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<CloudFolderFileCheckReport>(this, "ErrorSaveScheduleMessage"));
        }
        finally
        {
            _saveLoading = false;
        }
    }
    
    private async Task SendCloudFolderFileCheckReport()
    {
        try
        {
            _sendLoading = true;
            
            // The report is sent only when validation passes. A failed validation shows no toast.
            if (await _form?.Validate())
            {
                await EnterpriseStorageFoldersController.SendCloudFolderFileCheckReport(OrgItemId, PackageId, Model);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<CloudFolderFileCheckReport>(this, "SuccessSendCloudFolderFileCheckReportMessage"));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<CloudFolderFileCheckReport>(this, "ErrorSendCloudFolderFileCheckReportMessage"));
        }
        finally
        {
            _sendLoading = false;
        }
    }
    
    private void NavigateBack()
    {
        // Returns to the enterprise storage folders page for the same package and organization
        // item.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolders, packageId: PackageId, orgItemId: OrgItemId));
    }
}

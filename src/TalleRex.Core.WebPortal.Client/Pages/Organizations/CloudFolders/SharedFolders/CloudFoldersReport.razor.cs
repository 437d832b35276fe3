/*
 * Loads the cloud-folder report schedule for the organization item and package named in the query
 * string, then lets the user save that schedule or send the report at once. On load the stored
 * schedule replaces the model, its schedule flag is forced off, and a missing email is filled from
 * the package owner's user record. Save and send each raise their own loading flag for the
 * duration of the call and report the outcome as a toast.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders;

[Authorize]
[Route("/organizations/cloud-folders/shared-folders/report")]
[Layout(typeof(MainLayout))]
public partial class CloudFoldersReport
{
    /// <summary>
    /// Starts as an empty model so the page has something to bind before the fetch; if the fetch
    /// throws, this empty model stays in place.
    /// </summary>
    private CloudFolderReportModel Model = new CloudFolderReportModel();
    /// <summary>
    /// Set while the save call runs and cleared in finally, so it drops back whether the save
    /// succeeds or fails.
    /// </summary>
    private bool _saveLoading;
    private bool _sendLoading;
    private EditForm _form;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IPackageController PackageController { get; set; }

    [Inject]
    public IUsersController UsersController { get; set; }

    [Inject]
    public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            Model = await EnterpriseStorageFoldersController.GetCloudFolderReportScheduleTask(OrgItemId, PackageId);
            // The schedule flag is always switched off after loading, whatever value the stored
            // schedule held.
            Model.EnableSchedule = false;

            // Filling the email takes two lookups in order: the package gives its owner's UserId,
            // which is then used to fetch that user's email.
            if (String.IsNullOrEmpty(Model.Email))
            {
                var package = await PackageController.GetPackage(PackageId);
                var userInfo = await UsersController.GetUserInfo(package.UserId);

                Model.Email = userInfo.Email;
            }
        }
        catch (Exception e)
        {
            // Any failure during loading only shows a toast, so the page keeps whatever model it
            // had at that point.
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private void NavigateBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolders, null,
            PackageId, OrgItemId));
    }

    /// <summary>
    /// Unlike sending, saving submits the model without running form validation first.
    /// </summary>
    private async Task SaveSchedule()
    {
        try
        {
            _saveLoading = true;

            await EnterpriseStorageFoldersController.SaveScheduleCloudFolderReport(OrgItemId, PackageId, Model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<CloudFoldersReport>(this, "SuccessSaveScheduleMessage"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<CloudFoldersReport>(this, "ErrorSaveScheduleMessage"));
        }
        finally
        {
            _saveLoading = false;
        }
    }
    
    private async Task SendCloudFolderReport()
    {
        try
        {
            _sendLoading = true;

            // The report is sent only when validation passes; a failed validation shows no toast
            // and just clears the send flag.
            if (await _form?.Validate())
            {
                await EnterpriseStorageFoldersController.SendCloudFolderReport(OrgItemId, PackageId, Model);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<CloudFoldersReport>(this, "SuccessSendCloudFolderReportMessage"));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<CloudFoldersReport>(this, "ErrorSendCloudFolderReportMessage"));
        }
        finally
        {
            _sendLoading = false;
        }
    }
}

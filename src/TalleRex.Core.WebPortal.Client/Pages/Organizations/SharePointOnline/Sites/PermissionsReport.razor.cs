/*
 * Page that loads the SharePoint Online permissions report schedule for the org item and package
 * given in the query string, and lets the user either save that schedule or send the report at
 * once. When the loaded schedule has no email, the package owner's email is filled in. Both
 * actions go back to the site collections list only on success. A failure shows a toast and keeps
 * the user on the page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites;

[Route("/organizations/share-point-online/permissions-report")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class PermissionsReport
{
    private bool _saveLoading;
    private bool _sendLoading;
    private EditForm _form;
    /// <summary>
    /// Starts as an empty model so the page has an object before loading finishes, and keeps it if
    /// loading fails.
    /// </summary>
    private ReportScheduleModel Model = new();

    /// <summary>
    /// Read from the "orgItemId" query value; together with PackageId it is passed to every
    /// controller call and to back-navigation.
    /// </summary>
    [SupplyParameterFromQuery(Name = "orgItemId")]
    [Parameter]
    public int OrgItemId { get; set; }

    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter]
    public int PackageId { get; set; }

    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public IPackageController PackageController { get; set; }
    [Inject] public IUsersController UsersController { get; set; }
    [Inject] public ISharePointOnlineController SharePointOnlineController { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            Model = await SharePointOnlineController.GetPermissionsReportSchedule(OrgItemId, PackageId);
            // A null or empty email is replaced by the package owner's email: the package gives
            // the UserId, and the user info gives the email.
            if (string.IsNullOrEmpty(Model.Email))
            {
                var package = await PackageController.GetPackage(PackageId);
                var user = await UsersController.GetUserInfo(package.UserId);
                Model.Email = user.Email;
            }
        }
        catch (Exception e)
        {
            // A failure in any of the three calls ends in this toast, and Model keeps whatever it
            // held.
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private void NavigateBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_SharepointOnlineSitecollections,
            packageId: PackageId, orgItemId: OrgItemId));
    }

    private async Task SaveSchedule()
    {
        try
        {
            // Cleared in finally, so the flag resets after both success and failure.
            _saveLoading = true;

            await SharePointOnlineController.SavePermissionsReportSchedule(OrgItemId, PackageId, Model);
            await JsHelper.ToastSuccess(Js, (this).Localize("SuccessSaveScheduleMessage"));

            NavigateBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, (this).Localize("ErrorSaveScheduleMessage"));
        }
        finally
        {
            _saveLoading = false;
        }
    }

    private async Task SendSecurityGroupsReport()
    {
        try
        {
            _sendLoading = true;

            // Only a form that passes validation is sent; otherwise nothing is sent and the page
            // stays open.
            if (await _form?.Validate())
            {
                await SharePointOnlineController.SendPermissionsReport(OrgItemId, PackageId, Model);
                await JsHelper.ToastSuccess(Js, (this).Localize("SuccessSendSecurityGroupsReportMessage"));

                NavigateBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, (this).Localize("ErrorSendSecurityGroupsReportMessage"));
        }
        finally
        {
            _sendLoading = false;
        }
    }
}

/*
 * Handles integration actions on an organization's general settings page: saving the Azure apps
 * report schedule, sending that report on demand, and two authorization flows. Each flow has two
 * halves. The first validates the form, gets an authorization URL from the proxy and navigates to
 * it. The second, run after returning, reads a key from a cookie, completes authorization through
 * the proxy and deletes the cookie in a finally block. Most methods catch errors and show them as
 * toasts, and the _isLoading and _isSendingReport flags are set around the proxy calls.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;

public partial class Index : ComponentBase
{
    private async Task UpdateAzureAppsReportSchedule()
    {
        // Sends the current schedule id with the model's settings, using an empty email and an
        // empty group list when those are null. The last argument is false here and true in
        // SendAzureAppsReport, which is what separates the two calls.
        await Proxy.SetAzureAppsReportSchedule(
            Model.SendAzureAppsReportToCustomer, 
            _azureAppsReportScheduleId, 
            PackageId,
            OrgItemId, 
            Model.AzureAppsReportEmailToNotify ?? string.Empty,

            Model.AzureAppsReportNotificationGroupIds ?? [],
            Model.AzureAppsReportDayOfWeek,
            false);

        // Once the report is turned off, the stored id is dropped, so a later re-enable passes
        // null instead of the old id.
        if (!Model.SendAzureAppsReportToCustomer)
            _azureAppsReportScheduleId = null;
    }

    private async Task SendAzureAppsReport()
    {
        try
        {
            _isSendingReport = true;

            // Passes enabled as true, with no schedule id, no day of week and the last argument
            // true, while reusing the configured recipients.
            await Proxy.SetAzureAppsReportSchedule(
                true,
                null,
                PackageId,
                OrgItemId,
                Model.AzureAppsReportEmailToNotify ?? string.Empty,
                Model.AzureAppsReportNotificationGroupIds ?? [],
                null,
                true);

            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // The flag is cleared in finally, so it resets after a failed send too.
            _isSendingReport = false;
        }
    }

    private async Task ManageEngineSdpClientRefreshTokenUpdate()
    {
        try
        {
            // Validation comes first because the whole Model goes to the proxy to build the URL.
            if(await _form.Validate())
            {        
                _isLoading = true;

                var authUrl = await Proxy.GetManageEngineSdpAuthorizationUrl(UserId, PackageId, OrgItemId, Model);

                // The browser leaves the page here, and
                // ManageEngineSdpProcessClientRefreshTokenRequest finishes the flow after the
                // return.
                NavigationManager.NavigateTo(authUrl);
            }
        }
        catch(Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "ErrorMessage.ManageEngineSdpClientRefreshTokenUpdate"));
        }
        finally
        {
            // Runs whether validation failed, the call threw or navigation started.
            _isLoading = false;
        }     
    }

    private async Task ManageEngineSdpProcessClientRefreshTokenRequest()
    {
        var jsInterop = new CommonJS(JS);

        try
        {
            var authKey = await jsInterop.GetCookie("ManageEngineSdpPolicyOAuthKey");

            // A missing cookie means no flow is pending, so nothing is finished, but the finally
            // block still deletes the cookie.
            if (authKey is null)
                return;

            await Proxy.ManageEngineSdpAuthorizationProcessFinish(OrgItemId, authKey);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "SuccessMessage.ManageEngineSdpProcessClientRefreshTokenRequest"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "ErrorMessage.ManageEngineSdpProcessClientRefreshTokenRequest"));
        }
        finally
        {
            // The key is deleted even after a failure, so the next load does not process the same
            // key again.
            await jsInterop.DeleteCookie("ManageEngineSdpPolicyOAuthKey");
        }
    }

    private async Task GoogleApiClientRefreshTokenUpdate()
    {
        try
        {
            if (await _form.Validate())
            {
                _isLoading = true;

                var authUrl = await Proxy.GetGoogleApiAuthorizationUrl(UserId, PackageId, OrgItemId, Model);

                NavigationManager.NavigateTo(authUrl);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "ErrorMessage.GoogleApiClientRefreshTokenUpdate"));
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task GoogleApiProcessClientRefreshTokenRequest()
    {
        var jsInterop = new CommonJS(JS);

        try
        {
            var authKey = await jsInterop.GetCookie("GoogleApiOAuthKey");

            if (authKey is null)
                return;

            // Mirrors the ManageEngine SDP completion, using the GoogleApiOAuthKey cookie.
            await Proxy.GoogleApiAuthorizationProcessFinish(OrgItemId, authKey);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "SuccessMessage.GoogleApiProcessClientRefreshTokenRequest"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "ErrorMessage.GoogleApiProcessClientRefreshTokenRequest"));
        }
        finally
        {
            await jsInterop.DeleteCookie("GoogleApiOAuthKey");
        }
    }
}

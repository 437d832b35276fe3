/*
 * Code-behind for the mobile device detail page: it loads one device of a mailbox from the
 * deviceId query value, gives the render code status colouring and back navigation, and runs the
 * two remote-wipe actions. Each action sets its in-progress flag and calls the controller. It then
 * reloads the device through PrepareData so that the status and the buttons match the result, and
 * shows a success toast. The flag is cleared in finally, even when the call throws.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/mailboxes/mobile/details")]
public partial class MobileDetails: EditBase
{
    /// <summary>
    /// Stays null until a device is loaded, and the render code shows no details while it is null.
    /// </summary>
    private ExchangeOnlineMobileDeviceUi? _model;
    
    /// <summary>
    /// Bound from the deviceId query string. When it is absent, no device is fetched and both
    /// actions do nothing, including showing no toast.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "deviceId")]
    public string? DeviceId { get; set; }
    protected override Tabs? Tab => Tabs.Mobile;
    
    /// <summary>
    /// Each flag is passed to its action button as that button's loading state while the call runs.
    /// </summary>
    private bool _cancelPendingWipeRequestInProgress;
    private bool _wipeAllDataInProgress;

    protected override async Task PrepareData()
    {
        if (DeviceId != null)
        {
            _model = await ExchangeOnlineMailboxController.GetMobileDevice(OrgItemId, DeviceId);
        }
    }
    
    /// <summary>
    /// Points back to the mailbox's mobile device list and carries Name and AccountId as query
    /// values. AccountId is formatted with the invariant culture so the URL does not depend on the
    /// user's locale.
    /// </summary>
    private string GetBackUrl() =>
        UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_EoMailboxMobile,
            null,
            PackageId,
            OrgItemId,
            new QueryParams
            {
                { QueryParam.SpaceExchangeServer_Name, Name },
                {
                    QueryParam.SpaceExchangeServer_All_AccountId,
                    AccountId.ToString(System.Globalization.CultureInfo.InvariantCulture)
                }
            }
        );
    
    private void GoBack() => NavigationManager.NavigateTo(GetBackUrl());

    /// <summary>
    /// Pending maps to Warning and Blocked maps to Danger. Any other value, such as Ok, falls to
    /// Secondary.
    /// </summary>
    private ColorStyle GetStatusColor(ExchangeOnlineMobileDeviceStatusUi status)
    {
        return status switch
        {
            ExchangeOnlineMobileDeviceStatusUi.Pending => ColorStyle.Warning,
            ExchangeOnlineMobileDeviceStatusUi.Blocked => ColorStyle.Danger,
            _ => ColorStyle.Secondary
        };
    }

    private async Task WipeAllDataFromDevice()
    {
        try
        {
            _wipeAllDataInProgress = true;
            if (DeviceId != null)
            {
                await ExchangeOnlineMailboxController.WipeDataFromDevice(OrgItemId, DeviceId);
                // Reloading after the call lets the page pick up the new status, which changes
                // which action button is shown.
                await PrepareData();
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            // Failures from the controller or from the reload become an error toast instead of
            // escaping the click handler.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _wipeAllDataInProgress = false;
        }
    }
    
    private async Task CancelPendingWipeRequest()
    {
        try
        {
            _cancelPendingWipeRequestInProgress = true;
            if (DeviceId != null)
            {
                await ExchangeOnlineMailboxController.CancelRemoteWipeRequest(OrgItemId, DeviceId);
                await PrepareData();
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _cancelPendingWipeRequestInProgress = false;
        }
    }
}

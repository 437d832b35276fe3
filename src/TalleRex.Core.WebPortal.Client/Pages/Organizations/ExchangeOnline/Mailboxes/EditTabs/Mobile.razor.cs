/*
 * Shows the mobile devices of an Exchange Online mailbox in a table on the Mobile edit tab. It
 * maps each device status to a display variant, builds links to a device's detail page, and
 * removes devices after the user confirms. Route context such as UserId, PackageId, OrgItemId,
 * Name and AccountId comes from the base class.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/mailboxes/mobile")]
public partial class Mobile : EditBase
{
    protected override Tabs? Tab => Tabs.Mobile;

    SimpleTable<ExchangeOnlineMobileDeviceUi> _table;

    /// <summary>
    /// ApprovalPending maps to danger, Approved and Wiped both map to success, and any other status
    /// falls through to neutral.
    /// </summary>
    static string GetStatusVariant(ExchangeOnlineMobileDeviceStatusUi status) => status switch
    {
        ExchangeOnlineMobileDeviceStatusUi.ApprovalPending => "danger",
        ExchangeOnlineMobileDeviceStatusUi.Approved => "success",
        ExchangeOnlineMobileDeviceStatusUi.Wiped => "success",
        _ => "neutral"
    };

    /// <summary>
    /// Carries the mailbox name, account id and device id as query parameters so the details page
    /// can find the device.
    /// </summary>
    string GetEditUrl(string id) => UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoMailboxMobileDetails, UserId, PackageId, OrgItemId, new QueryParams
    {
        { QueryParam.SpaceExchangeServer_Name, Name },
        { QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_AccountId, AccountId.ToString() },
        { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, id }
    });

    async Task DeleteDevice(string? id)
    {
        // Cancelling the dialog returns before any loading state or removal.
        var confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<Mobile>(this, "ConfirmDeleteDevice"));

        if (!confirm)
            return;

        await _table.ShowLoading(async () =>
        {
            // With a null id the table still shows loading, but nothing is removed or reloaded.
            if (id is not null)
            {
                await ExchangeOnlineMailboxController.RemoveDevice(OrgItemId, id);
                _table?.Reload();
            }
        });
    }
}

/*
 * Blazor page that lists IP addresses for a chosen address pool and lets the user add, edit or
 * delete the selected rows, or download an Excel report. Changing the pool stores it in _pool and
 * reloads the table. Filter builds a new object from the current pool each time it is read. Add
 * and edit go to other pages and pass an escaped return URL back to this index. Delete and report
 * run under a spinner and show any exception as an error toast.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.IpAddresses;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/ip-addresses/index")]
public partial class Index : ComponentBase
{
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public CommonJS CommonJs { get; set; }
    [Inject] public IIpAddressesController IpAddressesController { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }

    private SimpleTable<IPAddressInfoUi> _table;
    /// <summary>
    /// The page starts on the General pool until the user picks another.
    /// </summary>
    private IpAddressPoolFilter _pool = IpAddressPoolFilter.General;
    private IpAddressesTablePagedFilter Filter => new() { Pool = _pool };

    private void Add()
    {
        // The return URL is escaped so its own characters stay inside this one query value of the
        // Add URL.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.IPAddresses_Add, null, null, null, new QueryParams
        {
            { QueryParam.IPAddresses_ReturnUrl, Uri.EscapeDataString(UrlInfo.BuildUrl(Control.IPAddresses_Index)) }
        }), addToHistory: false, forceLoad: false);
    }

    private void Edit()
    {
        // Edit receives the IDs of all selected rows in one request rather than one page per
        // address.
        var addresses = _table.Selected.Select(x => x.AddressId).ToArray();
        NavigationManager.NavigateTo(GetEditUrl(addresses), addToHistory: false, forceLoad: false);
    }

    private async Task Delete()
    {
        // If the user cancels the confirmation, nothing is deleted and no spinner is shown.
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "ConfirmDelete")))
            return;

        try
        {
            // The spinner is disposed when the try block exits, including on an exception, so it
            // is gone before the error toast appears.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            var addresses = _table.Selected.Select(x => x.AddressId).ToArray();
            await IpAddressesController.DeleteIPAddresses(addresses);
            await JsHelper.ToastSuccess(Js);
            // The table reloads only after a successful delete.
            await _table.Reload();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task DownloadReport()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            var bytes = await IpAddressesController.GenerateSystemIPAddressesReportExcel();
            // The file name carries the current UTC date as yyyy-MM-dd.
            await CommonJs.SaveAs($"SystemIPAddresses_{DateTime.UtcNow.Date:yyyy-MM-dd}.xlsx", bytes);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task IpAddressPoolFilterChanged(IpAddressPoolFilter? pool)
    {
        // A null selection is ignored and the previous pool stays in effect.
        if (pool.HasValue)
        {
            _pool = pool.Value;
            // The table reference can still be null before it is bound, so only the stored pool
            // changes then.
            if (_table != null)
                await _table.Reload();
        }
    }

    private static string GetSpaceHomePageUrl(int packageId)
        => UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: packageId);

    /// <summary>
    /// Selected IDs 3 and 7 become the query value "3,7".
    /// </summary>
    private static string GetEditUrl(int[] selectedAddresses)
        => UrlInfo.BuildUrl(Control.IPAddresses_Edit, queryParams: new QueryParams
        {
            { QueryParam.IPAddresses_Addresses, string.Join(",", selectedAddresses) },
            { QueryParam.IPAddresses_ReturnUrl, Uri.EscapeDataString(UrlInfo.BuildUrl(Control.IPAddresses_Index)) }
        });
}

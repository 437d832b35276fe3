/*
 * Blazor page that lists access-control test results and organization entries for one service and
 * lets the user fix them one at a time or in bulk. The server name is loaded once at startup from
 * ServerId, while ServiceId scopes both table loaders. Each fix sends ids to
 * ServiceController.FixAcls, shows a toast, and reloads the affected table. Failures in the
 * loaders and handlers are shown as error toasts rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/servers/edit-service/check-security")]
public partial class CheckSecurity : ComponentBase
{
    /// <summary>
    /// Declared non-null with default!; the fix handlers read Selected and call Reload on these
    /// tables, so they must be set before those handlers run.
    /// </summary>
    private SimpleTable<AclTestResultEntryUi> _adIssuesTable = default!;
    private SimpleTable<ServiceOrganizationEntryUi> _organizationIssuesTable = default!;
    /// <summary>
    /// Placeholder shown until GetServerName returns; it stays if that call throws.
    /// </summary>
    private string _serverName = "...";
    private bool _isLoading;

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;

    [Inject]
    private IServiceController ServiceController { get; set; } = default!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    public CommonJS CommonJs { get; set; } = default!;

    [Inject]
    public IServerInfoController ServerInfoController { get; set; } = default!;

    /// <summary>
    /// Taken from the "id" query value and used only to look up the server name.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int ServerId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "serviceId")]
    public int ServiceId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The finally block clears this flag even when the lookup fails.
            _isLoading = true;
            _serverName = await ServerInfoController.GetServerName(ServerId);
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task<AclTestResultEntryUi[]> GetServiceAcls()
    {
        try { return await ServiceController.GetServiceAcls(ServiceId); }
        catch (Exception e) { await ErrorHelper.ToastError(JsRuntime, e); }
        // On failure the table gets an empty array, so it shows no rows instead of raising the
        // error.
        return [];
    }

    private async Task<ServiceOrganizationEntryUi[]> GetOrganizations()
    {
        try { return await ServiceController.GetOrganizationsByServiceId(ServiceId); }
        catch (Exception e) { await ErrorHelper.ToastError(JsRuntime, e); }
        return [];
    }

    private async Task FixSelectedAdIssues()
    {
        try
        {
            // An empty selection gives a localized toast and makes no server call.
            if (_adIssuesTable.Selected.Any())
            {
                IEnumerable<int> ids = GetIds(_adIssuesTable.Selected);
                await FixAcl(ids);
                // FixAcl catches its own errors, so this reload runs even when a fix failed.
                await _adIssuesTable.Reload();
            }
            else
            {
                await JsHelper.ToastError(JsRuntime,
                    LocalizationHelper.Localize<CheckSecurity>(this, "SelectionEmpty"));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    private static IEnumerable<int> GetIds(IEnumerable<AclTestResultEntryUi> items)
    {
        // OuPath is parsed as an int and non-numeric values are skipped without notice, so "42"
        // yields 42 and "abc" yields nothing.
        IEnumerable<string> ids = items.Select(x => x.OuPath);
        foreach (string id in ids)
        {
            if (int.TryParse(id, CultureInfo.InvariantCulture, out int result)) yield return result;
        }
    }

    private async Task FixSelectedOrganizationIssues()
    {
        try
        {
            if (_organizationIssuesTable.Selected.Any())
            {
                // Organization entries already carry an int Id, so no parsing is needed.
                await FixAcl(_organizationIssuesTable.Selected.Select(x => x.Id));
                await _organizationIssuesTable.Reload();
            }
            else
            {
                await JsHelper.ToastError(JsRuntime,
                    LocalizationHelper.Localize<CheckSecurity>(this, "SelectionEmpty"));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    private async Task FixAcl(IEnumerable<int> itemsIds)
    {
        try
        {
            // Ids are fixed one at a time; if one fails, the rest are not sent, earlier fixes stay
            // applied, and the success toast is skipped.
            foreach (int id in itemsIds) { await ServiceController.FixAcls(id); }
            await JsHelper.ToastSuccess(JsRuntime);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    private async Task FixAcl(string ouPath)
    {
        // A non-numeric path does nothing and shows no toast.
        if (int.TryParse(ouPath, CultureInfo.InvariantCulture, out int result))
        {
            // Single-row fixes from a path always reload the AD issues table.
            await FixAcl(result, _adIssuesTable);
        }
    }
    private async Task FixAcl(int id, ISimpleTable table)
    {
        try
        {
            await ServiceController.FixAcls(id);
            await JsHelper.ToastSuccess(JsRuntime);
            // Reached only after FixAcls succeeds, so a failed fix leaves the table unchanged.
            await table.Reload();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    private async Task<string> GetOrganizationEditUrl(int itemId)
    {
        // Looks up the package id per item; a null result is passed on to BuildUrl as is.
        int? organizationPackage = await ServiceController.GetOrganizationPackageId(itemId.ToString());
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_Organizations, packageId: organizationPackage,
            orgItemId: itemId);
    }
}

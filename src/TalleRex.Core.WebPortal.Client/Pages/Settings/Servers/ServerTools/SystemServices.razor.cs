/*
 * Shows and manages the system services of one server, chosen by the "id" query value. On
 * initialization the page looks up the server's name; the table then loads its rows through
 * GetSystemServicesAsync, and a status change is sent to the controller before the table is
 * reloaded. Errors while loading appear as toast messages rather than propagating.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;

/// <summary>
/// Blazor page for viewing and managing system services on a server.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/servers/server-tools/system-services")]
public partial class SystemServices : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Bound from the "id" query string; if it is absent, the int default of 0 is passed to every
    /// controller call.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int ServerId { get; set; }

    #endregion Parameters

    #region Inject

    [Inject] private CommonJS CommonJs { get; set; } = null!;

    [Inject] private IJSRuntime Js { get; set; } = null!;

    [Inject] private IServerInfoController ServerInfoController { get; set; } = null!;

    [Inject] private ISystemServicesController SystemServicesController { get; set; } = null!;

    #endregion Inject

    #region Variables (Privates)

    /// <summary>
    /// The placeholder text stays visible until the name lookup succeeds, and remains if that
    /// lookup fails.
    /// </summary>
    private string _serverName = "...";
    private SimpleTable<SystemServicesEntryUi> _table = null!;

    #endregion Variables (Privates)

    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _serverName = await ServerInfoController.GetServerName(ServerId);
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // A failed lookup is shown as a toast, and the base initialization is skipped.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Asynchronously retrieves a paged list of system services for simple table display.
    /// </summary>
    private async Task<SimpleTablePagedData<SystemServicesEntryUi>> GetSystemServicesAsync(SimpleTablePagedFilter filter)
    {
        try
        {
            // The server's whole service list is fetched on each table request; the paging filter
            // is not passed on.
            var systemServices = await SystemServicesController.GetSystemServices(ServerId);

            return await systemServices.ForSimpleTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Reached only after an error, so the table shows no rows instead of failing.
        return new SimpleTablePagedData<SystemServicesEntryUi>
        {
            Data = Array.Empty<SystemServicesEntryUi>()
        };
    }

    /// <summary>
    /// Updates the status of a specific system service.
    /// </summary>
    private async Task UpdateSystemServiceStatus(string? serviceId, SystemServiceStatusEntryUi status)
    {
        // A null id makes the call do nothing, and the table is not reloaded.
        if (serviceId != null)
        {
            await SystemServicesController.ChangeSystemServiceStatus(ServerId, serviceId, status);
            await _table.Reload(true);
        }
    }
}

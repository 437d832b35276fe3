/*
 * Blazor page that lists the remote desktop sessions of the server whose id comes from the "id"
 * query string, and lets the user reset one after confirming. On initialization it loads the
 * server's display name. The table gets its rows through GetRemoteDesktopSessionsAsync, and
 * ResetSession calls the controller and then reloads that same table. Each failure is caught and
 * shown as an error toast instead of propagating.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/servers/server-tools/remote-desktop-sessions")]
public partial class RemoteDesktopSessions : ComponentBase
{
    /// <summary>
    /// null! only silences nullability, so this must hold the rendered table before ResetSession
    /// calls Reload on it.
    /// </summary>
    private SimpleTable<RemoteDesktopSessionUi> _table = null!;

    [Inject] public IServerInfoController ServerInfoController { get; set; } = null!;
    [Inject] public IRemoteDesktopSessionsController RemoteDesktopSessionsController { get; set; } = null!;
    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public CommonJS CommonJs { get; set; } = null!;

    /// <summary>
    /// Stays 0 when the query string has no id, and is passed unchanged to every controller call.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int ServerId { get; set; }

    /// <summary>
    /// Placeholder shown until GetServerName returns, and kept if that call throws.
    /// </summary>
    private string _serverName = "...";

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _serverName = await ServerInfoController.GetServerName(ServerId);
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task<RemoteDesktopSessionUi[]> GetRemoteDesktopSessionsAsync()
    {
        try
        {
            return await RemoteDesktopSessionsController.GetRemoteDesktopSessions(ServerId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Returning an empty array after the toast lets the table show no rows instead of
        // faulting.
        return [];
    }

    private async Task ResetSession(int sessionId)
    {
        try
        {
            // If the user cancels the confirm, the reset, reload and success toast are all
            // skipped.
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<RemoteDesktopSessions>(this, "ResetConfirm")))
            {
                await RemoteDesktopSessionsController.ResetRemoteDesktopSession(ServerId, sessionId);
                // The reload runs only after the reset completes, so the rows reflect the
                // session's new state.
                await _table.Reload(true);
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}

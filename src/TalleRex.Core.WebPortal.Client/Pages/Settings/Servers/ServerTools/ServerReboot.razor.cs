/*
 * Blazor page that shows a server's name and lets an authorized user reboot it after a browser
 * confirmation prompt. The server id comes from the "id" query string. On initialization the name
 * is fetched and replaces the placeholder, and the reboot action asks for confirmation before
 * calling the controller. A failure in either step is shown as a toast instead of propagating.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/servers/server-tools/server-reboot")]
public partial class ServerReboot : ComponentBase
{
    /// <summary>
    /// If "id" is absent, this stays 0 and is passed unchanged to both controller calls.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int ServerId { get; set; }

    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IServerInfoController ServerInfoController { get; set; } = null!;

    /// <summary>
    /// Shown until GetServerName completes, and kept if that call throws.
    /// </summary>
    private string _serverName = "...";

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _serverName = await ServerInfoController.GetServerName(ServerId);

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task ServerRebootAction()
    {
        try
        {
            var confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<ServerReboot>(this, "RebootConfirm"));

            // Cancelling the prompt returns before any reboot request is sent.
            if(!confirm) return;
            
            await ServerInfoController.RebootServer(ServerId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}

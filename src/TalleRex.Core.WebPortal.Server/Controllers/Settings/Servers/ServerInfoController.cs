/*
 * Serves authorized POST endpoints for reading and acting on managed servers by id, each
 * forwarding to the Proxies inherited from ControllerBaseExt and reshaping the result for the UI.
 * The server list is built from a two-table data set: the first table gives one entry per server
 * and the second supplies the services, matched back to servers by ServerId. Connection details
 * are merged with a version string fetched in a second call. Reboot and restore return nothing to
 * the client.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Core.Web;
using TalleRex.Base.OS;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;

[ApiController]
[Route("api/Settings/Servers/[controller]/[action]")]
[Authorize]
public class ServerInfoController : ControllerBaseExt, IServerInfoController
{
    public ServerInfoController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    public async Task<string> GetServerName(int serverId)
    {
        var serverInfo = await Proxies.Servers.GetServerByIdAsync(serverId);
        return serverInfo.ServerName;
    }

    [HttpPost]
    public async Task RebootServer(int serverId)
    {
        await Proxies.Servers.RebootSystemAsync(serverId);
    }

    [HttpPost]
    public async Task ServerRestore(int serverId, string storeServerBackupPath)
    {
        // Only serverId and the backup path vary; the leading true and the zero and empty
        // arguments are the same on every call, and the returned answer is passed to
        // ThrowApiExceptionIfError rather than returned.
        var answer = await Proxies.Backup.RestoreAsync(true, string.Empty, 0, 0, 0, serverId, 0, string.Empty, storeServerBackupPath);
        answer.ThrowApiExceptionIfError();
    }

    [HttpPost]
    public async Task<List<ServerInfoForListEntryUi>> GetServersList()
    {
        var data = await Proxies.Servers.GetRawServersAsync();
        var list = new List<ServerInfoForListEntryUi>();
        // A null data set yields an empty list instead of an error.
        if (data == null)
        {
            return list;
        }
        foreach (System.Data.DataRowView row in data.Tables[0].DefaultView)
        {
            var serverInfoForListEntry = new ServerInfoForListEntryUi
            {
                ServerId = (int)row["ServerId"],
                ServerName = row["ServerName"].ToString(),
                Comments = row["Comments"].ToString()
            };
            // Every service row is scanned for every server, so with service rows (3,10), (5,11),
            // (3,12) server 3 collects services 10 and 12; cost grows with servers times services.
            foreach (System.Data.DataRowView rowService in data.Tables[1].DefaultView)
            {
                if (rowService != null && (int)rowService["ServerId"] == serverInfoForListEntry.ServerId)
                {
                    serverInfoForListEntry.ServerServices.Add((int)rowService["ServiceId"], rowService["ServiceName"].ToString());

                }
            }
            list.Add(serverInfoForListEntry);
        }

        return list;
    }

    [HttpPost]
    public async Task<ServerConnectionInfoEntryUi?> GetServerConnectionInfo(int serverId)
    {
        ServerConnectionInfoInstance? serverConnectionInfoForEditForm = await Proxies.Servers.GetServerConnectionInfoAsync(serverId);
        ServerConnectionInfoEntryUi infoEntry = serverConnectionInfoForEditForm.ToServerConnectionInfoEntryUi();
        // The version comes from a separate call and is shortened before being set on the mapped
        // entry.
        var wVersion = await Proxies.Servers.GetServerVersionAsync(serverId);
        infoEntry.ServerVersion = TalleRex.Base.OS.Server.ToShortVersion(wVersion);
        return infoEntry;
    }
    [HttpPost]
    public async Task<bool> IsWindowPlatformServer(int serverId)
    {
        ServerConnectionInfoInstance? serverConnectionInfoForEditForm = await Proxies.Servers.GetServerConnectionInfoAsync(serverId);
        // Any platform other than Windows returns false.
        return serverConnectionInfoForEditForm.Platform == Platforms.Windows;
    }
}

/*
 * Nests servers and their services for adding. Each server entry has a name, comments, an optional
 * id and a list of services.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;

public class AddServicesEntryUi
{
    public AddServicesEntryUi()
    {
        Servers = new List<ServerEntryUi>();
    }

    /// <summary>
    /// Get-only and created in the constructor, so the list is never null; callers add to it rather
    /// than replace it.
    /// </summary>
    public IList<ServerEntryUi> Servers { get; }
}

public class ServerEntryUi
{
    public ServerEntryUi()
    {
        Services = new List<ServiceEntryUi>();
    }

    public string ServerName { get; set; }

    public string Comments { get; set; }

    public int? ServerId { get; set; }

    /// <summary>
    /// Likewise get-only and created in the constructor, so each server's service list is never
    /// null.
    /// </summary>
    public IList<ServiceEntryUi> Services { get; }
}

public class ServiceEntryUi
{
    public string ServiceName { get; set; }

    public int? ServiceId { get; set; }
}

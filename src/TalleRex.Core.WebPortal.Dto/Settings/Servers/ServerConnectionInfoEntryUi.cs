/*
 * Reports a server's CLR name, OS name, .NET Core version and server version as strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ServerConnectionInfoEntryUi
{
    public string ClrName { get; set; }

    public string OsName { get; set; }

    public string NetCoreVersion { get; set; }

    public string ServerVersion { get; set; }
}

/*
 * Lists a server; ServicesCount is read live from the pre-created ServerServices dictionary, so
 * two entries give 2.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ServerInfoForListEntryUi
{
    public int ServerId { get; set; }

    public string Comments { get; set; }

    public string ServerName { get; set; }

    public int ServicesCount => ServerServices.Count;

    public Dictionary<int, string> ServerServices { get; } = new();
}

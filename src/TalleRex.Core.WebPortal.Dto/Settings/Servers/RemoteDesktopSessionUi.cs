/*
 * Lists one remote desktop session by numeric id, user name and status text.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class RemoteDesktopSessionUi
{
    public int SessionId { get; set; }

    public string Username { get; set; }

    public string Status { get; set; }
}

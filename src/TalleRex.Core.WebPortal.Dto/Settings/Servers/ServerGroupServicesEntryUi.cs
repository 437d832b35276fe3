/*
 * Lists a server group's services as an int-to-string dictionary that the constructor creates, so
 * it is never null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ServerGroupServicesEntryUi
{
    public ServerGroupServicesEntryUi()
    {
        Services = new Dictionary<int, string>();
    }

    public int GroupId { get; set; }
    public string GroupName { get; set; }

    public Dictionary<int, string> Services { get; } 
}

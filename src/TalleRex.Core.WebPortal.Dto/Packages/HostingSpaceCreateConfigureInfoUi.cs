/*
 * Tells the create-space form which options to show or enable, with a host name that starts empty
 * rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingSpaceCreateConfigureInfoUi
{
    public bool HostNameVisible { get; set; }
    public bool CreateHostedOrganizationEnabled { get; set; }
    public bool SystemEnabled { get; set; }
    public bool WebEnalbed { get; set; }
    public string HostName { get; set; } = "";
}

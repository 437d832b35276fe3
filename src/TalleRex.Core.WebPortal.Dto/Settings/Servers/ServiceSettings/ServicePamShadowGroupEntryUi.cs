/*
 * Ties a ShadowGroup string to a service id, with a display name and an authentication flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;

public class ServicePamShadowGroupEntryUi
{
    public int Id { get; set; }
    public int ServiceId { get; set; }
    public string DisplayName { get; set; }
    public string ShadowGroup { get; set; }
    public bool RequiredAuthentication { get; set; }
}

/*
 * Details of an email security route, with its owning user id and name, display name, TLS,
 * authentication and size settings. Compared with EmailRouteUi it has no confirm-password or
 * auth-mechanism field, and AuthPassword is marked WriteOnlySecret.
 */
using TalleRex.Core.WebPortal.Dto.Common;
namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

public class EmailSecurityRouteInfo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Route { get; set; }
    public int? UserId { get; set; }
    public string Username { get; set; }
    public EmailSecurityType RouteType { get; set; }
    public bool RequireTls { get; set; }
    public string AuthUsername { get; set; }
    [WriteOnlySecret]
    public string AuthPassword { get; set; }
    public int? Port { get; set; }
    public int? MaxMessageSize { get; set; }
}

/*
 * Editable settings of an email route: target, security type, smart-host authentication, TLS,
 * port, size limits and MX hosts. The password pair is marked WriteOnlySecret.
 */
using TalleRex.Core.WebPortal.Dto.Common;
namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

public class EmailRouteUi
{
    /// <summary>
    /// Starts as true on every new instance, unlike the other flags here.
    /// </summary>
    public bool UseExistingAuthPassword { get; set; } = true;
    public int Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Route { get; set; }
    public int? UserId { get; set; }
    public EmailSecurityType RouteType { get; set; }
    public AuthMechanismsUi SmartHostAuthMechanism { get; set; }
    public bool RequireTls { get; set; }
    public string AuthUsername { get; set; }
    [WriteOnlySecret]
    public string AuthPassword { get; set; }
    [WriteOnlySecret]
    public string AuthConfirmPassword { get; set; }
    public int? Port { get; set; }
    /// <summary>
    /// MaxMessageSize is nullable and IsSizeUnlimited is a separate flag; neither is computed from
    /// the other in this class.
    /// </summary>
    public int? MaxMessageSize { get; set; }
    public bool IsSizeUnlimited { get; set; }
    public bool IsRequireAuth { get; set; }
    public string MxHosts { get; set; }
    public bool EnableSpamExperts { get; set; }
}

using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Auth;

public class WebDavAuthResult
{
    public WebDavAuthResultCode Result { get; set; }
    public string? UserName { get; set; }
    public string? AuthToken { get; set; }
    public TwoFactorProvider[]? TwoFactorProviders { get; set; }
    public bool IsRecaptchaRequired { get; set; }
    /// <summary>Name of the TwoFactorProvider in use; empty when none.</summary>
    public string? CurrentTwoFactorProvider { get; set; }
    public int AccountId { get; set; }
    public int OrgItemId { get; set; }
    public string? OrganizationId { get; set; }
    public string? Email { get; set; }
    public string? DisplayName { get; set; }
}

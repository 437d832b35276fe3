using System;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The check of the Wells Fargo gateway credentials that the e-commerce policy page makes before they are saved; the
/// gateway (a billing host, <see cref="IBillingHosts"/>) answers it.
/// </summary>
public class WellsFargoController : IWellsFargoController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IBillingHosts _billing;

    public WellsFargoController(EnterpriseServerContext db, SecurityContext security, IBillingHosts billing)
    {
        _db = db;
        _security = security;
        _billing = billing;
    }

    /// <summary>Credentials with a part missing are refused without asking the gateway.</summary>
    public WellsFargoResultObject HelloWellsFargo(WellsFargoCredentials credentials, WellsFargoEnvironment environment)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to check the store's settings.");
        var result = new WellsFargoResultObject();
        if (credentials == null || string.IsNullOrWhiteSpace(credentials.CompanyId) || string.IsNullOrWhiteSpace(credentials.ConsumerKey)
            || string.IsNullOrWhiteSpace(credentials.ConsumerSecret))
            result.AddError("WFG_CREDENTIALS_MISSING");
        else if (_billing.VerifyWellsFargo(credentials, environment))
            result.IsSuccess = true;
        else
            result.AddError("WFG_CREDENTIALS_DECLINED");
        return result;
    }

    /// <summary>The typed key and company with the secret that the user's policy keeps for the environment it uses.</summary>
    public WellsFargoResultObject HelloWellsFargoWithStoredSecret(int userId, WellsFargoCredentials credentials, WellsFargoEnvironment environment)
    {
        _security.CheckUserAccess(_db, userId);
        var policy = UserSettingsStore.Load(_db, userId, UserSettings.ECOMMERCE_POLICY);
        var production = string.Equals(policy[UserSettings.ECOMMERCE_POLICY_WFG_ApiEnvironment], "Production", StringComparison.OrdinalIgnoreCase);
        credentials ??= new WellsFargoCredentials();
        credentials.ConsumerSecret = policy[production ? UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret : UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret_ForTest];
        return HelloWellsFargo(credentials, environment);
    }
}

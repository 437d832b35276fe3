using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// What the reseller policy (TalleRexResellerAccountProfilePolicy, as the signed-in account sees it: its own or
/// inherited) lets a reseller do. Each permission holds until the policy says "false", as the policy page shows it.
/// </summary>
public class ResellerPolicyController : IResellerPolicyController
{
    private readonly IUserController _users;
    private readonly SecurityContext _security;

    public ResellerPolicyController(IUserController users, SecurityContext security)
    {
        _users = users;
        _security = security;
    }

    public bool GetIsAllowResellerToEditTemplates() => IsAllowed(UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_EDIT_TEMPLATE);

    public bool GetIsAllowResellerToCreateCustomPlans() => IsAllowed(UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_CREATE_CUSTOM_PLANS);

    public bool GetIsAllowCustomerCreation() => IsAllowed(UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_CUSTOMER_CREATION);

    private bool IsAllowed(string key)
    {
        if (!_security.IsAuthenticated)
            return false;
        // The policy binds resellers only; an administrator is never held back by it.
        if (_security.IsAdministrator)
            return true;
        var settings = _users.GetUserSettings(_security.EffectiveUserId, UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY);
        var value = settings?[key];
        return string.IsNullOrWhiteSpace(value) || !bool.TryParse(value, out var allowed) || allowed;
    }
}

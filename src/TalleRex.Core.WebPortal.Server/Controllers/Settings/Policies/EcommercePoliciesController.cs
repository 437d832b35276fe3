/*
 * Serves POST endpoints that read and save one user's e-commerce credit limit policy through
 * UserSettingsService under a fixed settings name.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;

[ApiController]
[Route("api/Settings/Policies/[controller]/[action]")]
[Authorize]
public class EcommercePoliciesController : ControllerBaseExt, IEcommercePoliciesController
{
    private readonly UserSettingsService _userSettingsService;

    public EcommercePoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService) : base(proxies, authorizedUser)
    {
        _userSettingsService = userSettingsService;
    }

    [HttpPost]
    public async Task<CreditLimitPolicyUi> GetCreditLimitPolicySettings(int userId)
    {
        // Returns whatever UserSettingsService produces for this settings name and type.
        var settings = await _userSettingsService.GetUserSettings<CreditLimitPolicyUi>(userId, UserSettings.EC_CREDIT_LIMIT_POLICY);
        return settings;
    }

    [HttpPost]
    public async Task SaveCreditLimitPolicySettings(int userId, CreditLimitPolicyUi model)
    {
        var oldModel = await _userSettingsService.GetUserSettings<CreditLimitPolicyUi>(userId, UserSettings.EC_CREDIT_LIMIT_POLICY);

        // Saving passes the credit limit control value and returns nothing, so a caller must call
        // the Get endpoint to see the stored policy.
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.EC_CREDIT_LIMIT_POLICY, model, Control.Ecommerce_CreditLimit);
    }
}

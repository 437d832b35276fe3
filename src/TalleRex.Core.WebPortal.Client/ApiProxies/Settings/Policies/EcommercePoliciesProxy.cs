/*
 * Implements the controller interface on the client by sending every call as an HTTP POST to a
 * route made of a fixed prefix plus the interface method's name, so the server routes must match
 * those names. Reads return the typed UI model from Post, while saves send the user id and model
 * together as one body.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies;

public class EcommercePoliciesProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IEcommercePoliciesController>(httpClientFactory, navigationManager),
        IEcommercePoliciesController
{
    /// <summary>
    /// The trailing slash is needed because method names are appended directly, giving for example
    /// "Settings/Policies/EcommercePolicies/GetCreditLimitPolicySettings".
    /// </summary>
    private const string Route = "Settings/Policies/EcommercePolicies/";

    public async Task<CreditLimitPolicyUi> GetCreditLimitPolicySettings(int userId)
    {
        return await Post<CreditLimitPolicyUi>(
            Route + nameof(IEcommercePoliciesController.GetCreditLimitPolicySettings), userId);
    }

    /// <summary>
    /// Same request as the overload above, with the caller's cancellation token and timeout passed
    /// through to Post.
    /// </summary>
    public async Task<CreditLimitPolicyUi> GetCreditLimitPolicySettings(int userId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CreditLimitPolicyUi>(
            Route + nameof(IEcommercePoliciesController.GetCreditLimitPolicySettings), userId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// The anonymous object bundles both arguments into one body with properties UserId and model,
    /// so renaming either changes the posted property names the server binds.
    /// </summary>
    public async Task SaveCreditLimitPolicySettings(int userId, CreditLimitPolicyUi model) =>
        await Post(
            Route + nameof(IEcommercePoliciesController.SaveCreditLimitPolicySettings),
            new { UserId = userId, model });

    public async Task SaveCreditLimitPolicySettings(
        int userId,
        CreditLimitPolicyUi model,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post(
            Route + nameof(IEcommercePoliciesController.SaveCreditLimitPolicySettings),
            new { UserId = userId, model }, cancellationToken, timeout);
}

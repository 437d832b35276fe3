/*
 * Implements IUserSettingsController on the client by forwarding each call to a
 * Settings/UserSettings route through ProxyBase. Each call is paired with an overload that also
 * forwards a nullable CancellationToken and timeout. Both getters go through PostNullable, so
 * their results may be null. The update posts the IpRestrictUi object itself as the request body.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

public class UserSettingsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IUserSettingsController>(httpClientFactory, navigationManager), IUserSettingsController
{
    public async Task<AccountSummaryLetter?> GetAccountSummaryLetterSettings(int userId)
    {
        // userId is sent as a bare value, not wrapped in an object.
        return await PostNullable<AccountSummaryLetter>("Settings/UserSettings/GetAccountSummaryLetterSettings", userId);
    }

    public async Task<AccountSummaryLetter?> GetAccountSummaryLetterSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<AccountSummaryLetter>("Settings/UserSettings/GetAccountSummaryLetterSettings", userId, cancellationToken, timeout);
    }

    public async Task<IpRestrictUi?> GetIpRestrictSettings(int userId, bool isPeer)
    {
        // isPeer is sent next to userId in one anonymous object whose property names follow the
        // parameter names.
        return await PostNullable<IpRestrictUi>("Settings/UserSettings/GetIpRestrictSettings", new { userId, isPeer });
    }

    public async Task<IpRestrictUi?> GetIpRestrictSettings(int userId, bool isPeer, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<IpRestrictUi>("Settings/UserSettings/GetIpRestrictSettings", new { userId, isPeer }, cancellationToken, timeout);
    }

    public async Task UpdateUserSettingsIPRestrictions(IpRestrictUi ipRestrictSetting)
    {
        // The DTO is posted directly, and this call sends no separate userId.
        await Post("Settings/UserSettings/UpdateUserSettingsIPRestrictions", ipRestrictSetting);
    }

    public async Task UpdateUserSettingsIPRestrictions(IpRestrictUi ipRestrictSetting, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/UserSettings/UpdateUserSettingsIPRestrictions", ipRestrictSetting, cancellationToken, timeout);
    }
}

/*
 * Client-side implementation of IDatabasePoliciesController that reads and saves MsSql and MySql
 * policy settings as POSTs under Settings/Policies/DatabasePolicies through ProxyBase. The MsSql
 * and MySql methods differ only in the route segment taken from the method name. Each has an
 * overload that passes a cancellation token and timeout through to Post, and every method returns
 * a DatabasePolicyUi deserialized from the response.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies;

public class DatabasePoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IDatabasePoliciesController>(httpClientFactory, navigationManager), IDatabasePoliciesController
{
    public async Task<DatabasePolicyUi> GetMsSqlPolicySettings(int userId)
    {
        // A single userId is sent as the bare body value rather than wrapped in an object, unlike
        // the save calls below.
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(GetMsSqlPolicySettings)}", userId);
    }

    public async Task<DatabasePolicyUi> GetMsSqlPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(GetMsSqlPolicySettings)}", userId, cancellationToken, timeout);
    }

    public async Task<DatabasePolicyUi> SaveMsSqlPolicySettings(int userId, DatabasePolicyUi policyModel)
    {
        // Save sends userId and policyModel together as an anonymous object and returns the
        // DatabasePolicyUi read from the response rather than the model passed in, so callers get
        // whatever the endpoint sent back.
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(SaveMsSqlPolicySettings)}", new {userId, policyModel});
    }

    public async Task<DatabasePolicyUi> SaveMsSqlPolicySettings(int userId, DatabasePolicyUi policyModel, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(SaveMsSqlPolicySettings)}", new {userId, policyModel}, cancellationToken, timeout);
    }

    public async Task<DatabasePolicyUi> GetMySqlPolicySettings(int userId)
    {
        // Same body as the MsSql getter, a bare userId; only the nameof segment of the route
        // differs, so the route alone decides which database kind is read.
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(GetMySqlPolicySettings)}", userId);
    }

    public async Task<DatabasePolicyUi> GetMySqlPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(GetMySqlPolicySettings)}", userId, cancellationToken, timeout);
    }

    public async Task<DatabasePolicyUi> SaveMySqlPolicySettings(int userId, DatabasePolicyUi policyModel)
    {
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(SaveMySqlPolicySettings)}", new {userId, policyModel});
    }

    public async Task<DatabasePolicyUi> SaveMySqlPolicySettings(int userId, DatabasePolicyUi policyModel, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<DatabasePolicyUi>($"Settings/Policies/DatabasePolicies/{nameof(SaveMySqlPolicySettings)}", new {userId, policyModel}, cancellationToken, timeout);
    }
}

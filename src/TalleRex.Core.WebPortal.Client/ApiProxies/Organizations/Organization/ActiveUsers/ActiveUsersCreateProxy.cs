/*
 * Client-side implementation of IActiveUsersCreateController that sends each call as an HTTP POST
 * through ProxyBase, with routes built as BasePath plus the method's nameof. Create posts the
 * creation model as the whole body and returns a string array. GetOptions wraps its three
 * identifiers in an anonymous object, while the remaining calls post a single int directly. As in
 * ActiveUserEditProxy, each operation has a second overload that passes on a nullable cancellation
 * token and timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers;

public class ActiveUsersCreateProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager) : ProxyBase<IActiveUsersCreateController>(httpClientFactory, navigationManager), IActiveUsersCreateController
{
    /// <summary>
    /// Route prefix for every call in this proxy. Since each route segment comes from nameof,
    /// renaming a method also changes its URL.
    /// </summary>
    private const string BasePath = "Organizations/Organization/ActiveUsers/ActiveUsersCreate/";

    public Task<string[]> Create(OrgUserCreationModel model)
    {
        // The model is the entire request body. The string array result is returned just as
        // Post<string[]> yields it, and nothing here inspects it.
        return Post<string[]>(BasePath + nameof(Create), model);
    }

    public Task<string[]> Create(OrgUserCreationModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<string[]>(BasePath + nameof(Create), model, cancellationToken, timeout);
    }

    public Task<OrgUserCreationOptions> GetOptions(int orgItemId, int packageId, int accountId)
    {
        // The parameter order here is orgItemId, packageId, accountId. The body is an anonymous
        // object with named properties, so each value travels under its own name, not by position.
        return Post<OrgUserCreationOptions>(BasePath + nameof(GetOptions), new
        {
            orgItemId,
            packageId,
            accountId,
        });
    }

    public Task<OrgUserCreationOptions> GetOptions(int orgItemId, int packageId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserCreationOptions>(BasePath + nameof(GetOptions), new
        {
            orgItemId,
            packageId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<OrgUserDates> GetOrganizationUserDates(int accountId)
    {
        // Posts the bare accountId as the body rather than wrapping it in an object.
        return Post<OrgUserDates>(BasePath + nameof(GetOrganizationUserDates), accountId);
    }

    public Task<OrgUserDates> GetOrganizationUserDates(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserDates>(BasePath + nameof(GetOrganizationUserDates), accountId, cancellationToken, timeout);
    }

    public Task<string[]> GetServiceLevelLicensesWithUpgrades(int serviceLevelId)
    {
        // Posts the bare serviceLevelId, and the next method does the same for a bool result.
        return Post<string[]>(BasePath + nameof(GetServiceLevelLicensesWithUpgrades), serviceLevelId);
    }

    public Task<string[]> GetServiceLevelLicensesWithUpgrades(int serviceLevelId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<string[]>(BasePath + nameof(GetServiceLevelLicensesWithUpgrades), serviceLevelId, cancellationToken, timeout);
    }

    public Task<bool> IsEnforceLicenseAssignment(int serviceLevelId)
    {
        return Post<bool>(BasePath + nameof(IsEnforceLicenseAssignment), serviceLevelId);
    }

    public Task<bool> IsEnforceLicenseAssignment(int serviceLevelId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<bool>(BasePath + nameof(IsEnforceLicenseAssignment), serviceLevelId, cancellationToken, timeout);
    }
}

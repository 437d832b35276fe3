/*
 * Client-side implementation of ICustomFieldsController that turns each interface call into a POST
 * to a route under Settings/Policies/CustomFields through ProxyBase. Every operation has two
 * overloads on the same route: one calls Post with just the payload, and the other also hands a
 * cancellation token and timeout to Post.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies;

public class CustomFieldsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<ICustomFieldsController>(httpClientFactory, navigationManager), ICustomFieldsController
{
    public async Task<CustomFieldUi[]> GetCustomFields(int? orgItemId)
    {
        // The route's last segment is produced by nameof, so renaming this method changes the URL
        // it posts to.
        return await Post<CustomFieldUi[]>($"Settings/Policies/CustomFields/{nameof(GetCustomFields)}", orgItemId);
    }

    public async Task<CustomFieldUi[]> GetCustomFields(int? orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<CustomFieldUi[]>($"Settings/Policies/CustomFields/{nameof(GetCustomFields)}", orgItemId, cancellationToken, timeout);
    }

    public async Task<CustomFieldUi[]> GetOrganizationCustomFields(int orgItemId)
    {
        return await Post<CustomFieldUi[]>($"Settings/Policies/CustomFields/{nameof(GetOrganizationCustomFields)}", orgItemId);
    }

    public async Task<CustomFieldUi[]> GetOrganizationCustomFields(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<CustomFieldUi[]>($"Settings/Policies/CustomFields/{nameof(GetOrganizationCustomFields)}", orgItemId,cancellationToken, timeout);
    }

    public async Task UpdateCustomFields(int? orgItemId, CustomFieldUi[] customFields)
    {
        // Both arguments travel in one anonymous object whose property names come from the
        // parameter names, so renaming orgItemId or customFields changes the shape of the request
        // body; the nullable orgItemId is passed as is.
        await Post($"Settings/Policies/CustomFields/{nameof(UpdateCustomFields)}", new { orgItemId, customFields });
    }

    public async Task UpdateCustomFields(int? orgItemId, CustomFieldUi[] customFields, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post($"Settings/Policies/CustomFields/{nameof(UpdateCustomFields)}", new { orgItemId, customFields }, cancellationToken, timeout);
    }
}

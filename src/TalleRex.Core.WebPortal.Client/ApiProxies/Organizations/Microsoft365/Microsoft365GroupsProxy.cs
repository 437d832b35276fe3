/*
 * Forwards every Microsoft 365 group operation from the client to the server by posting to a path
 * built from a fixed prefix and the name of the matching interface method. The class implements
 * the same controller interface it names, so a caller can hold either the proxy or the controller
 * contract. Each operation comes in two overloads: one that takes a cancellation token and a
 * timeout and passes both to the base Post, and one that calls Post without them. Reads and writes
 * both go through Post, and the result arrives already typed by the generic argument.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Microsoft365;

/// <summary>
/// ProxyBase is closed over the same interface the class implements, so the base and every method
/// here target one controller contract; both constructor services go straight to the base.
/// </summary>
public class Microsoft365GroupsProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IMicrosoft365GroupsController>(httpClientFactory, navigationManager),
        IMicrosoft365GroupsController
{
    /// <summary>
    /// The method name is added to this prefix by nameof, so renaming an interface method also
    /// changes the path the proxy posts to. For example, deleting a group posts to
    /// Organizations/Microsoft365/Microsoft365Groups/DeleteMicrosoft365Group.
    /// </summary>
    private const string Route = "Organizations/Microsoft365/Microsoft365Groups";

    public async Task DeleteMicrosoft365Group(int orgItemId, string groupId)
    {
        // The anonymous object takes its property names from the parameters, so renaming orgItemId
        // or groupId renames the properties in the payload.
        await Post($"{Route}/{nameof(IMicrosoft365GroupsController.DeleteMicrosoft365Group)}", new { orgItemId, groupId });
    }

    /// <summary>
    /// Same path and payload as the overload above; the nullable token and timeout go to Post
    /// unchanged, including when they are null.
    /// </summary>
    public async Task DeleteMicrosoft365Group(int orgItemId, string groupId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(IMicrosoft365GroupsController.DeleteMicrosoft365Group)}", new { orgItemId, groupId },
            cancellationToken, timeout);
    }

    public async Task UpdateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model)
    {
        await Post($"{Route}/{nameof(IMicrosoft365GroupsController.UpdateMicrosoft365Group)}", new { orgItemId, model });
    }

    public async Task UpdateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(IMicrosoft365GroupsController.UpdateMicrosoft365Group)}", new { orgItemId, model },
            cancellationToken, timeout);
    }

    public async Task CreateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model)
    {
        await Post($"{Route}/{nameof(IMicrosoft365GroupsController.CreateMicrosoft365Group)}", new { orgItemId, model });
    }

    public async Task CreateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(IMicrosoft365GroupsController.CreateMicrosoft365Group)}", new { orgItemId, model },
            cancellationToken, timeout);
    }

    public async Task<Microsoft365GroupUi[]> GetMicrosoft365Groups(int orgItemId)
    {
        // The org item id is posted as a bare int rather than wrapped in an object, unlike the
        // single-group lookup below, which wraps both ids.
        return await Post<Microsoft365GroupUi[]>($"{Route}/{nameof(IMicrosoft365GroupsController.GetMicrosoft365Groups)}",
            orgItemId);
    }

    public async Task<Microsoft365GroupUi[]> GetMicrosoft365Groups(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<Microsoft365GroupUi[]>($"{Route}/{nameof(IMicrosoft365GroupsController.GetMicrosoft365Groups)}",
            orgItemId, cancellationToken, timeout);
    }

    public async Task<Microsoft365GroupUi> GetMicrosoft365Group(int orgItemId, string groupId)
    {
        return await Post<Microsoft365GroupUi>($"{Route}/{nameof(IMicrosoft365GroupsController.GetMicrosoft365Group)}",
            new { orgItemId, groupId });
    }

    public async Task<Microsoft365GroupUi> GetMicrosoft365Group(int orgItemId, string groupId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<Microsoft365GroupUi>($"{Route}/{nameof(IMicrosoft365GroupsController.GetMicrosoft365Group)}",
            new { orgItemId, groupId }, cancellationToken, timeout);
    }

    public async Task<O365ResourceGroupUi[]> GetO365OfferResourceGroups(string offerId)
    {
        // This is the only lookup here keyed by an offer id alone, with no org item id; the offer
        // id is posted as a bare string.
        return await Post<O365ResourceGroupUi[]>(
            $"{Route}/{nameof(IMicrosoft365GroupsController.GetO365OfferResourceGroups)}", offerId);
    }

    public async Task<O365ResourceGroupUi[]> GetO365OfferResourceGroups(string offerId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<O365ResourceGroupUi[]>(
            $"{Route}/{nameof(IMicrosoft365GroupsController.GetO365OfferResourceGroups)}", offerId, cancellationToken, timeout);
    }
}

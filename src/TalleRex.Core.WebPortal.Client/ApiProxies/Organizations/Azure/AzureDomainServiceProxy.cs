/*
 * Sends Azure domain service operations as POSTs under "Organizations/Azure/AzureDomainService/"
 * and returns the server's AzureDomainServiceModel, or a virtual network list, as the typed
 * result. Every operation has a plain overload and one that also takes a cancellation token and
 * timeout; both post the same request object. The create, remove and cancel calls all send the
 * caller's model with the organization id. They return a model from the response rather than
 * changing the argument, so callers should use the returned instance.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using Microsoft.AspNetCore.Components;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure;


/// <summary>
/// Implements IAzureDomainServiceController itself, so UI code can depend on the interface and
/// receive this proxy. Every member is virtual, so a subclass can replace single calls.
/// </summary>
public class AzureDomainServiceProxy : ProxyBase<IAzureDomainServiceController>, IAzureDomainServiceController
{
    /// <summary>
    /// All HTTP and navigation handling comes through the base constructor. This class holds
    /// nothing else.
    /// </summary>
    public AzureDomainServiceProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) {  }

    /// <summary>
    /// Here the request lists model before orgItemId, while the create, remove and cancel calls
    /// list orgItemId first. This only affects property order in the request object; the names stay
    /// the same.
    /// </summary>
    public virtual async Task<AzureDomainServiceModel> BindAzureDomainServiceControls(AzureDomainServiceModel model, int orgItemId) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/BindAzureDomainServiceControls", request: new { model, orgItemId });

    public virtual async Task<AzureDomainServiceModel> BindAzureDomainServiceControls(AzureDomainServiceModel model, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/BindAzureDomainServiceControls", request: new { model, orgItemId }, cancellationToken, timeout);


    /// <summary>
    /// resourceGroupName is forwarded as given; the proxy does not check it for null or empty
    /// values.
    /// </summary>
    public virtual async Task<AzureVirtualNetworkUi[]> GetAzureVirtualNetworks(int orgItemId, string resourceGroupName) =>
        await Post<AzureVirtualNetworkUi[]>("Organizations/Azure/AzureDomainService/GetAzureVirtualNetworks", request: new { orgItemId, resourceGroupName });

    public virtual async Task<AzureVirtualNetworkUi[]> GetAzureVirtualNetworks(int orgItemId, string resourceGroupName, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureVirtualNetworkUi[]>("Organizations/Azure/AzureDomainService/GetAzureVirtualNetworks", request: new { orgItemId, resourceGroupName }, cancellationToken, timeout);


    /// <summary>
    /// Returns a model from the response instead of updating the one passed in. Callers that keep
    /// the original object will not see any state the server sets.
    /// </summary>
    public virtual async Task<AzureDomainServiceModel> CreateDomainService(int orgItemId, AzureDomainServiceModel model) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/CreateDomainService", request: new { orgItemId, model });

    public virtual async Task<AzureDomainServiceModel> CreateDomainService(int orgItemId, AzureDomainServiceModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/CreateDomainService", request: new { orgItemId, model }, cancellationToken, timeout);


    /// <summary>
    /// Uses the same { orgItemId, model } shape as create, so only the route picks the operation.
    /// </summary>
    public virtual async Task<AzureDomainServiceModel> RemoveDomainService(int orgItemId, AzureDomainServiceModel model) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/RemoveDomainService", request: new { orgItemId, model });

    public virtual async Task<AzureDomainServiceModel> RemoveDomainService(int orgItemId, AzureDomainServiceModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/RemoveDomainService", request: new { orgItemId, model }, cancellationToken, timeout);


    /// <summary>
    /// A separate route from CancelPendingRemoveDomainService, though the request shape is the
    /// same. Choosing the wrong method sends the cancel to the other operation.
    /// </summary>
    public virtual async Task<AzureDomainServiceModel> CancelPendingCreateDomainService(int orgItemId, AzureDomainServiceModel model) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/CancelPendingCreateDomainService", request: new { orgItemId, model });

    public virtual async Task<AzureDomainServiceModel> CancelPendingCreateDomainService(int orgItemId, AzureDomainServiceModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/CancelPendingCreateDomainService", request: new { orgItemId, model }, cancellationToken, timeout);


    /// <summary>
    /// The pair with a cancellation token and timeout below shares this route. Keep the two
    /// overloads in step when either changes.
    /// </summary>
    public virtual async Task<AzureDomainServiceModel> CancelPendingRemoveDomainService(int orgItemId, AzureDomainServiceModel model) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/CancelPendingRemoveDomainService", request: new { orgItemId, model });

    public virtual async Task<AzureDomainServiceModel> CancelPendingRemoveDomainService(int orgItemId, AzureDomainServiceModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureDomainServiceModel>("Organizations/Azure/AzureDomainService/CancelPendingRemoveDomainService", request: new { orgItemId, model }, cancellationToken, timeout);
}

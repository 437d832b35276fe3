/*
 * Client-side proxy for the public-folders controller contract: each call becomes an HTTP POST to
 * a matching route under Organizations/ExchangeServer/PublicFolders, sent through the Post helpers
 * inherited from ProxyBase. Every operation comes in two overloads, a short one and one that also
 * forwards a nullable cancellation token and timeout, and both send the same route and body. Calls
 * with one id post that bare integer as the body. Calls with several arguments wrap them in an
 * anonymous object whose property names shape the payload. Results are typed by the generic
 * argument given to Post.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;

/// <summary>
/// Implementing IPublicFoldersController and also passing it as ProxyBase's type argument lets this
/// proxy be used wherever the controller contract is expected; both constructor dependencies go
/// straight to the base class and are not kept here.
/// </summary>
public class PublicFoldersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IPublicFoldersController>(httpClientFactory, navigationManager), IPublicFoldersController
{
    /// <summary>
    /// Posts orgItemId itself as the body, not wrapped in an object, so the endpoint receives a
    /// bare integer; for example, GetPublicFolders(7) sends just 7.
    /// </summary>
    public async Task<PublicFolderListUi> GetPublicFolders(int orgItemId)
    {
        return await Post<PublicFolderListUi>(
            "Organizations/ExchangeServer/PublicFolders/GetPublicFolders", orgItemId);
    }

    /// <summary>
    /// Same route and body as the short overload; the nullable token and timeout are handed to Post
    /// unchanged, so passing null leaves their handling to ProxyBase.
    /// </summary>
    public async Task<PublicFolderListUi> GetPublicFolders(int orgItemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<PublicFolderListUi>("Organizations/ExchangeServer/PublicFolders/GetPublicFolders", orgItemId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// The whole accountIds array goes in one request, so removing three folders is a single POST
    /// with AccountIds holding three entries; an empty or null array is forwarded as it is.
    /// </summary>
    public async Task DeletePublicFolders(int orgItemId, int[] accountIds)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/DeletePublicFolders",
            new { OrgItemId = orgItemId, AccountIds = accountIds });
    }

    /// <summary>
    /// The route string and anonymous-object shape are written out again rather than shared with
    /// the overload above, so any change must be made in both.
    /// </summary>
    public async Task DeletePublicFolders(int orgItemId, int[] accountIds,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/DeletePublicFolders",
            new { OrgItemId = orgItemId, AccountIds = accountIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// Keyed by packageId as well as orgItemId; the PublicFolderCreateUi it returns is the same
    /// type CreatePublicFolder accepts, so a caller can fill it in and send it back.
    /// </summary>
    public async Task<PublicFolderCreateUi> InitializeCreateModel(int packageId, int orgItemId)
    {
        return await Post<PublicFolderCreateUi>(
            "Organizations/ExchangeServer/PublicFolders/InitializeCreateModel",
            new { PackageId = packageId, OrgItemId = orgItemId });
    }

    public async Task<PublicFolderCreateUi> InitializeCreateModel(int packageId, int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PublicFolderCreateUi>(
            "Organizations/ExchangeServer/PublicFolders/InitializeCreateModel",
            new { PackageId = packageId, OrgItemId = orgItemId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the int the endpoint responds with; model travels nested under Model next to
    /// OrgItemId, so the server gets one object with two properties.
    /// </summary>
    public async Task<int> CreatePublicFolder(int orgItemId, PublicFolderCreateUi model)
    {
        return await Post<int>("Organizations/ExchangeServer/PublicFolders/CreatePublicFolder",
            new { OrgItemId = orgItemId, Model = model });
    }

    public async Task<int> CreatePublicFolder(int orgItemId, PublicFolderCreateUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/ExchangeServer/PublicFolders/CreatePublicFolder",
            new { OrgItemId = orgItemId, Model = model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike most calls in this class, it is keyed only by packageId, which is sent as a bare
    /// integer, and it yields a bool.
    /// </summary>
    public async Task<bool> MailEnabledVisible(int packageId)
    {
        return await Post<bool>("Organizations/ExchangeServer/PublicFolders/MailEnabledVisible",
            packageId);
    }

    public async Task<bool> MailEnabledVisible(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/ExchangeServer/PublicFolders/MailEnabledVisible", packageId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the same PublicFolderUi type that GetMailFlowSettings returns and that both update
    /// calls accept.
    /// </summary>
    public async Task<PublicFolderUi> GetGeneralSettings(int orgItemId, int publicFolderId)
    {
        return await Post<PublicFolderUi>("Organizations/ExchangeServer/PublicFolders/GetGeneralSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId });
    }

    public async Task<PublicFolderUi> GetGeneralSettings(int orgItemId, int publicFolderId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PublicFolderUi>("Organizations/ExchangeServer/PublicFolders/GetGeneralSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The folder is named by the separate PublicFolderId property, not by anything inside model;
    /// both ids and the model go in a single anonymous object.
    /// </summary>
    public async Task UpdateGeneralSettings(int orgItemId, int publicFolderId, PublicFolderUi model)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/UpdateGeneralSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Model = model });
    }

    public async Task UpdateGeneralSettings(int orgItemId, int publicFolderId, PublicFolderUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/UpdateGeneralSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Model = model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Reads the folder's addresses as an array; the set-primary, add and delete address calls
    /// below change that list through their own routes.
    /// </summary>
    public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int publicFolderId)
    {
        return await Post<ExchangeEmailAddressUi[]>("Organizations/ExchangeServer/PublicFolders/GetEmailAddresses",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId });
    }

    public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int publicFolderId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeEmailAddressUi[]>("Organizations/ExchangeServer/PublicFolders/GetEmailAddresses",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends only the two ids, with no model, in contrast to MailEnable below.
    /// </summary>
    public async Task DisableMailPublicFolder(int orgItemId, int publicFolderId)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/DisableMailPublicFolder",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId });
    }

    public async Task DisableMailPublicFolder(int orgItemId, int publicFolderId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/DisableMailPublicFolder",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The PublicFolderMailEnableUi model is nested under Model beside both ids, so all of the
    /// enabling data is posted in one request.
    /// </summary>
    public async Task MailEnable(int orgItemId, int publicFolderId, PublicFolderMailEnableUi model)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/MailEnable",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Model = model });
    }

    public async Task MailEnable(int orgItemId, int publicFolderId, PublicFolderMailEnableUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/MailEnable",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Model = model }, cancellationToken, timeout);
    }

    /// <summary>
    /// The address is posted as a plain string under Address; the client does no formatting or
    /// checking before it sends it.
    /// </summary>
    public async Task SetPrimaryEmailAddress(int orgItemId, int publicFolderId, string address)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/SetPrimaryEmailAddress",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Address = address });
    }

    public async Task SetPrimaryEmailAddress(int orgItemId, int publicFolderId, string address,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/SetPrimaryEmailAddress",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Address = address }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Takes a single string, so adding several addresses needs one call for each, unlike
    /// DeleteEmailAddresses.
    /// </summary>
    public async Task AddEmailAddress(int orgItemId, int publicFolderId, string address)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/AddEmailAddress",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Address = address });
    }

    public async Task AddEmailAddress(int orgItemId, int publicFolderId, string address,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/AddEmailAddress",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Address = address }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Addresses is an array, so several entries are removed in one POST; for example, two strings
    /// produce one body whose Addresses property holds both.
    /// </summary>
    public async Task DeleteEmailAddresses(int orgItemId, int publicFolderId, string[] addresses)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/DeleteEmailAddresses",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Addresses = addresses });
    }

    public async Task DeleteEmailAddresses(int orgItemId, int publicFolderId, string[] addresses,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/DeleteEmailAddresses",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Addresses = addresses }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Uses a separate route from GetGeneralSettings although both return PublicFolderUi; which
    /// fields each one fills is decided by the endpoint.
    /// </summary>
    public async Task<PublicFolderUi> GetMailFlowSettings(int orgItemId, int publicFolderId)
    {
        return await Post<PublicFolderUi>("Organizations/ExchangeServer/PublicFolders/GetMailFlowSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId });
    }

    public async Task<PublicFolderUi> GetMailFlowSettings(int orgItemId, int publicFolderId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PublicFolderUi>("Organizations/ExchangeServer/PublicFolders/GetMailFlowSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Pairs with GetMailFlowSettings: the same two ids, with the PublicFolderUi model posted under
    /// Model.
    /// </summary>
    public async Task UpdateMailFlowSettings(int orgItemId, int publicFolderId, PublicFolderUi model)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/UpdateMailFlowSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Model = model });
    }

    public async Task UpdateMailFlowSettings(int orgItemId, int publicFolderId, PublicFolderUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/PublicFolders/UpdateMailFlowSettings",
            new { OrgItemId = orgItemId, PublicFolderId = publicFolderId, Model = model }, cancellationToken, timeout);
    }
}

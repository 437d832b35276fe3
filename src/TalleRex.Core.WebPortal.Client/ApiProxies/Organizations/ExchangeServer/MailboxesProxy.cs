/*
 * Gives client code an IMailboxesController whose calls each become a post through ProxyBase.Post.
 * The calls cover listing, creating and deleting mailboxes, plus usage and statistics. As in
 * JournalingRulesProxy, each method has a plain overload and one that also forwards a nullable
 * CancellationToken and TimeSpan timeout to Post, with the same route and body. Bodies take two
 * shapes. A call with one argument posts that value bare. A call with several arguments wraps them
 * in an anonymous object whose property names copy the parameter names.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;
public class MailboxesProxy: ProxyBase<IMailboxesController>, IMailboxesController
{
    /// <summary>
    /// Both arguments are handed to ProxyBase. This class declares no fields of its own.
    /// </summary>
    public MailboxesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
            
    }
    /// <summary>
    /// orgItemId and mailboxId go in one body object, and the result is a bare string.
    /// </summary>
    public async Task<string> GetMailboxSignatureName(int orgItemId, int mailboxId)
    {
        return await Post<string>("Organizations/ExchangeServer/Mailboxes/GetMailboxSignatureName", new {orgItemId=orgItemId,mailboxId=mailboxId});
    }
    public async Task<string> GetMailboxSignatureName(int orgItemId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Organizations/ExchangeServer/Mailboxes/GetMailboxSignatureName", new {orgItemId=orgItemId,mailboxId=mailboxId}, cancellationToken, timeout);
    }
    /// <summary>
    /// packageId is posted as a bare int, not as an object with a packageId property. This is the
    /// only call in this class keyed by a package alone.
    /// </summary>
    public async Task<bool> ServiceLevelsEnabled(int packageId)
    {
        return await Post<bool>("Organizations/ExchangeServer/Mailboxes/ServiceLevelsEnabled", packageId);
    }
    public async Task<bool> ServiceLevelsEnabled(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/ExchangeServer/Mailboxes/ServiceLevelsEnabled", packageId, cancellationToken, timeout);
    }
    /// <summary>
    /// The whole MailboxTablePagedFilter is the body, so any organization or paging scope has to
    /// sit inside the filter. The result is a plain MailboxRow array rather than the
    /// TablePagedDataUi wrapper used for journaling rules.
    /// </summary>
    public async Task<MailboxRow[]> GetExchangeServerMailboxesPaged(MailboxTablePagedFilter filter)
    {
        return await Post<MailboxRow[]>("Organizations/ExchangeServer/Mailboxes/GetExchangeServerMailboxesPaged", filter);
    }
    public async Task<MailboxRow[]> GetExchangeServerMailboxesPaged(MailboxTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<MailboxRow[]>("Organizations/ExchangeServer/Mailboxes/GetExchangeServerMailboxesPaged", filter, cancellationToken, timeout);
    }
    /// <summary>
    /// orgItemId is posted bare, and the call returns an array of OrganizationUserUi.
    /// </summary>
    public async Task<OrganizationUserUi[]> GetUsers(int orgItemId)
    {
        return await Post<OrganizationUserUi[]>("Organizations/ExchangeServer/Mailboxes/GetUsers", orgItemId);
    }
    public async Task<OrganizationUserUi[]> GetUsers(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<OrganizationUserUi[]>("Organizations/ExchangeServer/Mailboxes/GetUsers", orgItemId, cancellationToken, timeout);
    }
    /// <summary>
    /// CreateMailboxes sends orgItemId and packageId beside the model. CreateMailbox below posts
    /// the model alone, so for that call all context has to travel inside MailboxCreateUi.
    /// </summary>
    public async Task CreateMailboxes(int orgItemId, int packageId, MailboxCreateUi model)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/CreateMailboxes", new {orgItemId=orgItemId,packageId=packageId,model=model});
    }
    public async Task CreateMailboxes(int orgItemId, int packageId, MailboxCreateUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/CreateMailboxes", new {orgItemId=orgItemId,packageId=packageId,model=model}, cancellationToken, timeout);
    }
    public async Task CreateMailbox(MailboxCreateUi model)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/CreateMailbox", model);
    }
    public async Task CreateMailbox(MailboxCreateUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/CreateMailbox", model, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns a MailboxDeleteUi for one mailbox. DeleteMailbox takes the same type, so a caller
    /// can fill this in and send it back. packageId is part of this request but not of the delete
    /// call.
    /// </summary>
    public async Task<MailboxDeleteUi> GetMailboxDeleteModel(int orgItemId, int packageId, int mailboxId)
    {
        return await Post<MailboxDeleteUi>("Organizations/ExchangeServer/Mailboxes/GetMailboxDeleteModel", new {orgItemId=orgItemId,packageId=packageId,mailboxId=mailboxId});
    }
    public async Task<MailboxDeleteUi> GetMailboxDeleteModel(int orgItemId, int packageId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<MailboxDeleteUi>("Organizations/ExchangeServer/Mailboxes/GetMailboxDeleteModel", new {orgItemId=orgItemId,packageId=packageId,mailboxId=mailboxId}, cancellationToken, timeout);
    }
    /// <summary>
    /// mailboxId is sent beside the model rather than read from it, so the body carries orgItemId,
    /// mailboxId and model together.
    /// </summary>
    public async Task DeleteMailbox(int orgItemId, int mailboxId, MailboxDeleteUi model)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/DeleteMailbox", new {orgItemId=orgItemId,mailboxId=mailboxId,model=model});
    }
    public async Task DeleteMailbox(int orgItemId, int mailboxId, MailboxDeleteUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/DeleteMailbox", new {orgItemId=orgItemId,mailboxId=mailboxId,model=model}, cancellationToken, timeout);
    }
    /// <summary>
    /// This call is keyed by accountId rather than mailboxId, and the body property is named
    /// accountId to match.
    /// </summary>
    public async Task<bool> GetForwardingEnabled(int orgItemId, int accountId)
    {
        return await Post<bool>("Organizations/ExchangeServer/Mailboxes/GetForwardingEnabled", new {orgItemId=orgItemId,accountId=accountId});
    }
    public async Task<bool> GetForwardingEnabled(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/ExchangeServer/Mailboxes/GetForwardingEnabled", new {orgItemId=orgItemId,accountId=accountId}, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns ExchangeMailboxUsageAndLimitOnlyUi for a single mailbox. For totals across the
    /// organization, GetMailboxesStatistics below returns a StorageUsageBreakdown, with orgItemId
    /// posted bare.
    /// </summary>
    public async Task<ExchangeMailboxUsageAndLimitOnlyUi> GetExchangeMailboxUsage(int orgItemId, int mailboxId)
    {
        return await Post<ExchangeMailboxUsageAndLimitOnlyUi>("Organizations/ExchangeServer/Mailboxes/GetExchangeMailboxUsage", new {orgItemId=orgItemId,mailboxId=mailboxId});
    }
    public async Task<ExchangeMailboxUsageAndLimitOnlyUi> GetExchangeMailboxUsage(int orgItemId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeMailboxUsageAndLimitOnlyUi>("Organizations/ExchangeServer/Mailboxes/GetExchangeMailboxUsage", new {orgItemId=orgItemId,mailboxId=mailboxId}, cancellationToken, timeout);
    }
    public async Task<StorageUsageBreakdown> GetMailboxesStatistics(int orgItemId)
    {
        return await Post<StorageUsageBreakdown>("Organizations/ExchangeServer/Mailboxes/GetMailboxesStatistics", orgItemId);
    }
    public async Task<StorageUsageBreakdown> GetMailboxesStatistics(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<StorageUsageBreakdown>("Organizations/ExchangeServer/Mailboxes/GetMailboxesStatistics", orgItemId, cancellationToken, timeout);
    }
    /// <summary>
    /// Uses the untyped Post, so the task carries no result, and orgItemId is the bare body.
    /// </summary>
    public async Task CalculateOrganizationDiskspace(int orgItemId)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/CalculateOrganizationDiskspace", orgItemId);
    }
    public async Task CalculateOrganizationDiskspace(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/Mailboxes/CalculateOrganizationDiskspace", orgItemId, cancellationToken, timeout);
    }

}

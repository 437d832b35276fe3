/*
 * Implements the mail controller interface on the client by turning each call into a POST through
 * the inherited Post or PostNullable helpers, with a route of the form "Mail/Mail/" followed by
 * the method name. Every operation comes as a pair: the short overload sends only route and body,
 * while the longer one adds an optional cancellation token and timeout and otherwise sends the
 * same route and body. Bodies take one of three shapes: a bare integer id, a DTO passed as given,
 * or an anonymous object built from the parameters. The class keeps no state of its own, since the
 * factory and navigation manager go straight to the base.
 */
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Mail;

/// <summary>
/// Mail proxy
/// </summary>
/// <param name="httpClientFactory"></param>
/// <param name="navigationManager"></param>
public class MailProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IMailController>(httpClientFactory, navigationManager), IMailController
{
    /// <summary>
    /// Both values travel in one anonymous object whose property names, packageId and recursive,
    /// are taken from the parameter names, so renaming a parameter here also renames the property
    /// in the body.
    /// </summary>
    public async Task<MailDomainUi[]> GetMailDomains(int packageId, bool recursive)
    {
        return await Post<MailDomainUi[]>("Mail/Mail/GetMailDomains", new { packageId, recursive });
    }

    /// <summary>
    /// Same route and body as the short overload; the token and timeout are handed to Post as they
    /// are, including when either is null.
    /// </summary>
    public async Task<MailDomainUi[]> GetMailDomains(
        int packageId,
        bool recursive,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailDomainUi[]>("Mail/Mail/GetMailDomains", new { packageId, recursive },
            cancellationToken, timeout);
    }

    public async Task<MailDomainUi> GetMailDomain(int domainId)
    {
        // The id is sent as the whole body rather than wrapped in an object, so for domainId 42
        // the body value is just the integer 42.
        return await Post<MailDomainUi>("Mail/Mail/GetMailDomain", domainId);
    }

    public async Task<MailDomainUi> GetMailDomain(
        int domainId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailDomainUi>("Mail/Mail/GetMailDomain", domainId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns domain records typed DomainUi, not mail domains, for one mail domain id; the route
    /// string is repeated in the overload below and both copies must change together.
    /// </summary>
    public async Task<DomainUi[]> GetMailDomainPointers(int domainId)
    {
        return await Post<DomainUi[]>("Mail/Mail/GetMailDomainPointers", domainId);
    }

    public async Task<DomainUi[]> GetMailDomainPointers(
        int domainId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<DomainUi[]>("Mail/Mail/GetMailDomainPointers", domainId, cancellationToken, timeout);
    }

    /// <summary>
    /// The body carries properties domainId and pointerId, while AddMailDomainPointer names its
    /// pair mailDomainId and domainId, so the property domainId holds the first argument here and
    /// the second argument there.
    /// </summary>
    public async Task DeleteMailDomainPointer(
        int domainId,
        int pointerId)
    {
        await Post("Mail/Mail/DeleteMailDomainPointer", new { domainId, pointerId });
    }

    public async Task DeleteMailDomainPointer(
        int domainId,
        int pointerId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/DeleteMailDomainPointer", new { domainId, pointerId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Package-wide reads like this one send the package id and recursive flag together; the same
    /// shape is used for forwardings, groups and lists.
    /// </summary>
    public async Task<MailAccountUi[]> GetMailAccounts(
        int packageId,
        bool recursive)
    {
        return await Post<MailAccountUi[]>("Mail/Mail/GetMailAccounts", new { packageId, recursive });
    }

    public async Task<MailAccountUi[]> GetMailAccounts(
        int packageId,
        bool recursive,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailAccountUi[]>("Mail/Mail/GetMailAccounts", new { packageId, recursive },
            cancellationToken, timeout);
    }

    /// <summary>
    /// Forwardings come back typed as MailAliasUi; the same type is used when reading, adding and
    /// updating a single forwarding.
    /// </summary>
    public async Task<MailAliasUi[]> GetMailForwardings(
        int packageId,
        bool recursive)
    {
        return await Post<MailAliasUi[]>("Mail/Mail/GetMailForwardings", new { packageId, recursive });
    }

    public async Task<MailAliasUi[]> GetMailForwardings(
        int packageId,
        bool recursive,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailAliasUi[]>("Mail/Mail/GetMailForwardings", new { packageId, recursive },
            cancellationToken, timeout);
    }

    /// <summary>
    /// The DTO is posted as the body as given; this call yields no value, so nothing from the
    /// response is read here.
    /// </summary>
    public async Task UpdateMailDomain(MailDomainUi mailDomainUi)
    {
        await Post("Mail/Mail/UpdateMailDomain", mailDomainUi);
    }

    public async Task UpdateMailDomain(
        MailDomainUi mailDomainUi,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/UpdateMailDomain", mailDomainUi, cancellationToken, timeout);
    }

    /// <summary>
    /// Deletes by id, with the integer as the whole body, the same shape used by the list,
    /// forwarding, group and account deletes.
    /// </summary>
    public async Task DeleteMailDomain(int domainId)
    {
        await Post("Mail/Mail/DeleteMailDomain", domainId);
    }

    public async Task DeleteMailDomain(
        int domainId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/DeleteMailDomain", domainId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends mailDomainId and domainId as one object; both are int, so swapping the two arguments
    /// at a call site compiles without complaint.
    /// </summary>
    public async Task AddMailDomainPointer(
        int mailDomainId,
        int domainId)
    {
        await Post("Mail/Mail/AddMailDomainPointer", new { mailDomainId, domainId });
    }

    public async Task AddMailDomainPointer(
        int mailDomainId,
        int domainId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/AddMailDomainPointer", new { mailDomainId, domainId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The result is typed as a non-nullable string, unlike GetMailAccount, which is the one read
    /// that goes through PostNullable.
    /// </summary>
    public async Task<string> GetDkimCert(int domainId)
    {
        return await Post<string>("Mail/Mail/GetDkimCert", domainId);
    }

    public async Task<string> GetDkimCert(
        int domainId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<string>("Mail/Mail/GetDkimCert", domainId, cancellationToken, timeout);
    }

    /// <summary>
    /// Enabling and disabling DKIM signing both send the domain id and a package id in one body;
    /// the two calls differ only in route.
    /// </summary>
    public async Task EnableDkimSigning(
        int domainId,
        int packageId)
    {
        await Post("Mail/Mail/EnableDkimSigning", new { domainId, packageId });
    }

    public async Task EnableDkimSigning(
        int domainId,
        int packageId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/EnableDkimSigning", new { domainId, packageId }, cancellationToken, timeout);
    }

    public async Task DisableDkimSigning(
        int domainId,
        int packageId)
    {
        await Post("Mail/Mail/DisableDkimSigning", new { domainId, packageId });
    }

    public async Task DisableDkimSigning(
        int domainId,
        int packageId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/DisableDkimSigning", new { domainId, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Looks up a single list by item id, sent as a bare integer like the other single-item reads.
    /// </summary>
    public async Task<MailListUi> GetMailList(int itemId)
    {
        return await Post<MailListUi>("Mail/Mail/GetMailList", itemId);
    }

    public async Task<MailListUi> GetMailList(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailListUi>("Mail/Mail/GetMailList", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Update and add for lists post the same MailListUi shape and differ only in route;
    /// forwardings, groups and accounts follow the same pattern.
    /// </summary>
    public async Task UpdateMailList(MailListUi mailList)
    {
        await Post("Mail/Mail/UpdateMailList", mailList);
    }

    public async Task UpdateMailList(
        MailListUi mailList,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/UpdateMailList", mailList, cancellationToken, timeout);
    }

    public async Task AddMailList(MailListUi mailList)
    {
        await Post("Mail/Mail/AddMailList", mailList);
    }

    public async Task AddMailList(
        MailListUi mailList,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/AddMailList", mailList, cancellationToken, timeout);
    }

    /// <summary>
    /// Groups are read per package with the same packageId and recursive body as accounts,
    /// forwardings and lists.
    /// </summary>
    public async Task<MailGroupUi[]> GetMailGroups(
        int packageId,
        bool recursive)
    {
        return await Post<MailGroupUi[]>("Mail/Mail/GetMailGroups", new { packageId, recursive });
    }

    public async Task<MailGroupUi[]> GetMailGroups(
        int packageId,
        bool recursive,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailGroupUi[]>("Mail/Mail/GetMailGroups", new { packageId, recursive },
            cancellationToken, timeout);
    }

    /// <summary>
    /// The awaited Task carries no result, so this call reports nothing back beyond completing.
    /// </summary>
    public async Task DeleteMailList(
        int itemId)
    {
        await Post("Mail/Mail/DeleteMailList", itemId);
    }

    public async Task DeleteMailList(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/DeleteMailList", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Reads one forwarding by item id; the return type is non-nullable, unlike the account read
    /// further down.
    /// </summary>
    public async Task<MailAliasUi> GetMailForwarding(
        int itemId)
    {
        return await Post<MailAliasUi>("Mail/Mail/GetMailForwarding", itemId);
    }

    public async Task<MailAliasUi> GetMailForwarding(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailAliasUi>("Mail/Mail/GetMailForwarding", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the whole alias DTO; which record is changed depends on what the DTO itself carries,
    /// since no separate id is sent.
    /// </summary>
    public async Task UpdateMailForwarding(
        MailAliasUi mailAlias)
    {
        await Post("Mail/Mail/UpdateMailForwarding", mailAlias);
    }

    public async Task UpdateMailForwarding(
        MailAliasUi mailAlias,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/UpdateMailForwarding", mailAlias, cancellationToken, timeout);
    }

    public async Task AddMailForwarding(
        MailAliasUi mailAlias)
    {
        await Post("Mail/Mail/AddMailForwarding", mailAlias);
    }

    public async Task AddMailForwarding(
        MailAliasUi mailAlias,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/AddMailForwarding", mailAlias, cancellationToken, timeout);
    }

    /// <summary>
    /// Lists are read per package with the same body as the other package-wide reads, and the
    /// result is an array typed MailListUi.
    /// </summary>
    public async Task<MailListUi[]> GetMailLists(
        int packageId,
        bool recursive)
    {
        return await Post<MailListUi[]>("Mail/Mail/GetMailLists", new { packageId, recursive });
    }

    public async Task<MailListUi[]> GetMailLists(
        int packageId,
        bool recursive,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailListUi[]>("Mail/Mail/GetMailLists", new { packageId, recursive },
            cancellationToken, timeout);
    }

    /// <summary>
    /// Removes a forwarding by item id, sending only the integer.
    /// </summary>
    public async Task DeleteMailForwarding(
        int itemId)
    {
        await Post("Mail/Mail/DeleteMailForwarding", itemId);
    }

    public async Task DeleteMailForwarding(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/DeleteMailForwarding", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Single group lookup by item id, posted as a bare integer.
    /// </summary>
    public async Task<MailGroupUi> GetMailGroup(
        int itemId)
    {
        return await Post<MailGroupUi>("Mail/Mail/GetMailGroup", itemId);
    }

    public async Task<MailGroupUi> GetMailGroup(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<MailGroupUi>("Mail/Mail/GetMailGroup", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// As with the other updates, the group DTO is the entire body and no separate id travels with
    /// it.
    /// </summary>
    public async Task UpdateMailGroup(
        MailGroupUi mailGroup)
    {
        await Post("Mail/Mail/UpdateMailGroup", mailGroup);
    }

    public async Task UpdateMailGroup(
        MailGroupUi mailGroup,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/UpdateMailGroup", mailGroup, cancellationToken, timeout);
    }

    public async Task AddMailGroup(
        MailGroupUi mailGroup)
    {
        await Post("Mail/Mail/AddMailGroup", mailGroup);
    }

    public async Task AddMailGroup(
        MailGroupUi mailGroup,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/AddMailGroup", mailGroup, cancellationToken, timeout);
    }

    public async Task DeleteMailGroup(
        int itemId)
    {
        await Post("Mail/Mail/DeleteMailGroup", itemId);
    }

    public async Task DeleteMailGroup(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/DeleteMailGroup", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// This is the only read here that goes through PostNullable and is typed MailAccountUi?, so
    /// callers must handle a null account.
    /// </summary>
    public async Task<MailAccountUi?> GetMailAccount(
        int itemId)
    {
        return await PostNullable<MailAccountUi>("Mail/Mail/GetMailAccount", itemId);
    }

    /// <summary>
    /// Adds the token and timeout to the same nullable read; the route string repeats the one in
    /// the short overload and must stay equal to it.
    /// </summary>
    public async Task<MailAccountUi?> GetMailAccount(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await PostNullable<MailAccountUi>("Mail/Mail/GetMailAccount", itemId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the account DTO unchanged as the body, mirroring the group and list updates.
    /// </summary>
    public async Task UpdateMailAccount(
        MailAccountUi mailAccount)
    {
        await Post("Mail/Mail/UpdateMailAccount", mailAccount);
    }

    public async Task UpdateMailAccount(
        MailAccountUi mailAccount,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/UpdateMailAccount", mailAccount, cancellationToken, timeout);
    }

    /// <summary>
    /// Adding an account sends the same MailAccountUi shape as updating it; only the route differs.
    /// </summary>
    public async Task AddMailAccount(
        MailAccountUi mailAccount)
    {
        await Post("Mail/Mail/AddMailAccount", mailAccount);
    }

    public async Task AddMailAccount(
        MailAccountUi mailAccount,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/AddMailAccount", mailAccount, cancellationToken, timeout);
    }

    /// <summary>
    /// As with the other deletes, the item id is the entire body.
    /// </summary>
    public async Task DeleteMailAccount(
        int itemId)
    {
        await Post("Mail/Mail/DeleteMailAccount", itemId);
    }

    /// <summary>
    /// The token and timeout are passed through together with the same route and id as the short
    /// overload.
    /// </summary>
    public async Task DeleteMailAccount(
        int itemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Mail/Mail/DeleteMailAccount", itemId, cancellationToken, timeout);
    }
}

/*
 * Exposes mail hosting operations over HTTP. Each action is a POST that forwards to the
 * MailServers or Servers proxy from the base class and maps between server objects and UI DTOs
 * through WebMapper. Read actions return mapped objects. Write actions send a mapped object and
 * turn an error result into an exception through ApiExceptionHelper, so a failed change does not
 * come back as an empty success. For accounts and lists, StoredSecret sets flags on the way out
 * that tell the UI a password is stored, and on the way back it decides whether to keep that
 * password. The DKIM actions pair a DNS TXT record with the mail server's signing state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Core.WebPortal.Server.Controllers.Mail;


/// <summary>
/// [controller] resolves to Mail, so actions are reached at api/Mail/Mail/&lt;action name&gt;, and
/// every action uses POST, reads included.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Mail/[controller]/[action]")]
public class MailController : ControllerBaseExt, IMailController
{
    public MailController(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser)
        : base(proxyProvider, authorizedUser)
    {
    }

    [HttpPost]
    public async Task<MailDomainUi[]> GetMailDomains(int packageId, bool recursive)
    {
        var domains = await Proxies.MailServers.GetMailDomainsAsync(packageId, recursive);

        // ToArray applies the mapper to each returned domain; recursive is passed to the proxy
        // unchanged.
        return domains.ToArray(WebMapper.ToMailDomainUi);
    }

    [HttpPost]
    public async Task<MailDomainUi> GetMailDomain(int domainId)
    {
        var domain = await Proxies.MailServers.GetMailDomainAsync(domainId);

        return WebMapper.ToMailDomainUi(domain);
    }

    [HttpPost]
    public async Task<DomainUi[]> GetMailDomainPointers(int domainId)
    {
        var pointers = await Proxies.MailServers.GetMailDomainPointersAsync(domainId);

        // Pointers come back as general domain objects and so map to DomainUi rather than to a
        // mail type.
        return pointers.ToArray(WebMapper.ToDomainUi);
    }

    [HttpPost]
    public async Task DeleteMailDomainPointer(int domainId, int pointerId)
    {
        var deleteMailDomainPointerResult = await Proxies.MailServers.DeleteMailDomainPointerAsync(domainId, pointerId);

        // An error result becomes an exception built from that result, the same check that each
        // write action here uses.
        if (deleteMailDomainPointerResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(deleteMailDomainPointerResult);
        }
    }

    [HttpPost]
    public async Task<MailAccountUi[]> GetMailAccounts(int packageId, bool recursive)
    {
        var accounts = await Proxies.MailServers.GetMailAccountsAsync(packageId, recursive);

        var uArray = accounts.ToArray(WebMapper.ToMailAccountUi);

        // Flags are copied by index from the source account, so the pairing relies on ToArray
        // keeping order; bounding on both lengths stops the loop at the shorter array.
        for (var i = 0; i < uArray.Length && i < accounts.Length; i++)
            uArray[i].UseExistingPassword = StoredSecret.IsStored(accounts[i].Password, accounts[i].UseExistingPassword);

        return uArray;
    }

    [HttpPost]
    public async Task<MailAliasUi[]> GetMailForwardings(int packageId, bool recursive)
    {
        var forwardings = await Proxies.MailServers.GetMailForwardingsAsync(packageId, recursive);

        // Forwardings are carried as aliases, so they map to MailAliasUi.
        return forwardings.ToArray(WebMapper.ToMailAliasUi);
    }

    [HttpPost]
    public async Task UpdateMailDomain(MailDomainUi mailDomainUi)
    {
        var mailDomain = WebMapper.ToMailDomain(mailDomainUi);
        var updateMailDomainResult = await Proxies.MailServers.UpdateMailDomainAsync(mailDomain);

        if (updateMailDomainResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(updateMailDomainResult);
        }
    }

    [HttpPost]
    public async Task DeleteMailDomain(int domainId)
    {
        var deleteMailDomainResult = await Proxies.MailServers.DeleteMailDomainAsync(domainId);
        if (deleteMailDomainResult.IsError())
        {
            // Only this action passes a second argument, -720, to the exception helper.
            throw ApiExceptionHelper.CreateApiException(deleteMailDomainResult, -720);
        }
    }

    [HttpPost]
    public async Task AddMailDomainPointer(int mailDomainId, int domainId)
    {
        var addMailDomainPointerResult = await Proxies.MailServers.AddMailDomainPointerAsync(mailDomainId, domainId);

        if (addMailDomainPointerResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(addMailDomainPointerResult);
        }
    }

    [HttpPost]
    public async Task<string> GetDkimCert(int domainId)
    {
        var mailDomain = await Proxies.MailServers.GetMailDomainAsync(domainId);

        // The whole fetched mail domain is passed, not its id, and the certificate string comes
        // back unsplit; the DKIM actions below split it on "|-|".
        var dkimCert = await Proxies.MailServers.GetDKIMCertAsync(mailDomain);

        return dkimCert;
    }

    [HttpPost]
    public async Task EnableDkimSigning(int domainId, int packageId)
    {
        var domains = await Proxies.Servers.GetDomainsAsync(packageId);
        var mailDomain = await Proxies.MailServers.GetMailDomainAsync(domainId);

        // A null domain list ends the action with no change and no error.
        if (domains is not null)
        {
            // Picks the package domain whose name equals the mail domain's name under
            // case-sensitive string equality; no match leaves DKIM untouched.
            var domain = Array.Find(domains, x => x.DomainName == mailDomain.Name);

            // Runs only while signing is off, so a repeated call does not generate a second
            // certificate or add a second record.
            if (!mailDomain.EnableDKIM && domain is not null)
            {
                var DKIMCert = await Proxies.MailServers.GenerateDKIMCertAsync(mailDomain);
                // The generated value is expected to split into exactly two parts around "|-|".
                // For "abc|-|xyz", a TXT record named "abc._domainKey" gets the text "xyz"; any
                // other part count changes nothing and reports no error.
                string[] DKIMCertArray = DKIMCert.Split(new[] { "|-|" }, StringSplitOptions.None);

                if (DKIMCertArray.Length == 2)
                {
                    await Proxies.Servers.AddDnsZoneRecordAsync(
                        domain.DomainId,
                        DKIMCertArray[0] + "._domainKey",
                        Providers.Base.DNS.DnsRecordType.TXT,
                        DKIMCertArray[1],
                        0,
                        0,
                        0,
                        0,
                        0,
                        0,
                        null,
                        null
                    );

                    // Signing is switched on only after the DNS record call completes, so if that
                    // call throws, signing stays off.
                    await Proxies.MailServers.EnableDKIMSigningAsync(mailDomain);
                }
            }
        }
    }

    [HttpPost]
    public async Task DisableDkimSigning(int domainId, int packageId)
    {
        var domains = await Proxies.Servers.GetDomainsAsync(packageId);
        var mailDomain = await Proxies.MailServers.GetMailDomainAsync(domainId);

        if (domains is not null)
        {
            var domain = Array.Find(domains, x => x.DomainName == mailDomain.Name);

            // Mirrors the enable action: it acts only while signing is on and the package holds a
            // domain with the same name.
            if (mailDomain.EnableDKIM && domain != null)
            {
                // The current certificate is read rather than generated, so the record to delete
                // takes its name and value from what the server has stored.
                var DKIMCert = await Proxies.MailServers.GetDKIMCertAsync(mailDomain);
                string[] DKIMCertArray = DKIMCert.Split(new[] { "|-|" }, StringSplitOptions.None);

                if (DKIMCertArray.Length == 2)
                {
                    await Proxies.Servers.DeleteDnsZoneRecordAsync(
                        domain.DomainId,
                        DKIMCertArray[0] + "._domainKey",
                        Providers.Base.DNS.DnsRecordType.TXT,
                        DKIMCertArray[1]
                    );

                    // Signing is turned off only after the record is deleted; a certificate that
                    // does not split into two parts leaves both the record and signing in place.
                    await Proxies.MailServers.DisableDKIMSigningAsync(mailDomain);
                }
            }
        }
    }

    [HttpPost]
    public async Task<MailListUi> GetMailList(int itemId)
    {
        var mailList = await Proxies.MailServers.GetMailListAsync(itemId);
        var ui = WebMapper.ToMailListUi(mailList);
        // Both flags are recomputed from the fetched list, so the UI learns whether each password
        // is stored.
        SetMailListSecretFlags(ui, mailList);
        return ui;
    }

    [HttpPost]
    public async Task UpdateMailList(MailListUi mailList)
    {
        var domainObj = WebMapper.ToMailList(mailList);
        // The posted flag decides, through KeepOrReplace, whether the stored password is kept or
        // replaced by the posted one.
        domainObj.Password = StoredSecret.KeepOrReplace(mailList.UseExistingPassword, mailList.Password);
        // Keeping the command password is honoured only for an existing list: for Id 0 with the
        // flag set, the flag becomes false and the posted command password is sent.
        domainObj.UseExistingCommandPassword = mailList.UseExistingCommandPassword && mailList.Id > 0;
        if (domainObj.UseExistingCommandPassword)
        {
            // When the existing command password is kept, the posted value is cleared so none is
            // sent along.
            domainObj.CommandPassword = null;
        }

        var updateMailListResult = await Proxies.MailServers.UpdateMailListAsync(domainObj);

        if (updateMailListResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(updateMailListResult);
        }
    }

    [HttpPost]
    public async Task AddMailList(MailListUi mailList)
    {
        var domainObj = WebMapper.ToMailList(mailList);
        // A new list has no stored password to keep, so false is passed.
        domainObj.Password = StoredSecret.KeepOrReplace(false, mailList.Password);
        var addMailListResult = await Proxies.MailServers.AddMailListAsync(domainObj);

        if (addMailListResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(addMailListResult);
        }
    }

    /// <summary>
    /// Public-safe secret flags: set when a mail list stores a password or command password.
    /// </summary>
    private static void SetMailListSecretFlags(MailListUi? ui, MailList? list)
    {
        // If either argument is null, the UI object is left as it is.
        if (ui is null || list is null) return;
        ui.UseExistingPassword = StoredSecret.IsStored(list.Password, list.UseExistingPassword);
        ui.UseExistingCommandPassword = StoredSecret.IsStored(list.CommandPassword, list.UseExistingCommandPassword);
    }
    [HttpPost]
    public async Task<MailGroupUi[]> GetMailGroups(int packageId, bool recursive)
    {
        var groups = await Proxies.MailServers.GetMailGroupsAsync(packageId, recursive);

        return groups.ToArray(WebMapper.ToMailGroupUi);
    }

    [HttpPost]
    public async Task DeleteMailList(int itemId)
    {
        var deleteMailListResult = await Proxies.MailServers.DeleteMailListAsync(itemId);

        if (deleteMailListResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(deleteMailListResult);
        }
    }

    [HttpPost]
    public async Task<MailAliasUi> GetMailForwarding(int itemId)
    {
        var forwarding = await Proxies.MailServers.GetMailForwardingAsync(itemId);

        return WebMapper.ToMailAliasUi(forwarding);
    }

    [HttpPost]
    public async Task UpdateMailForwarding(MailAliasUi mailAlias)
    {
        var updateMailForwardingResult = await Proxies.MailServers.UpdateMailForwardingAsync(WebMapper.ToMailAlias(mailAlias));

        if (updateMailForwardingResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(updateMailForwardingResult);
        }
    }

    [HttpPost]
    public async Task AddMailForwarding(MailAliasUi mailAlias)
    {
        var addMailForwardingResult = await Proxies.MailServers.AddMailForwardingAsync(WebMapper.ToMailAlias(mailAlias));

        if (addMailForwardingResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(addMailForwardingResult);
        }
    }

    [HttpPost]
    public async Task<MailListUi[]> GetMailLists(int packageId, bool recursive)
    {
        var lists = await Proxies.MailServers.GetMailListsAsync(packageId, recursive);

        var uArray = lists.ToArray(WebMapper.ToMailListUi);
        // Uses the same index pairing as GetMailAccounts: each UI list gets its flags from the
        // source list at the same position.
        for (var i = 0; i < uArray.Length && i < lists.Length; i++)
            SetMailListSecretFlags(uArray[i], lists[i]);

        return uArray;
    }

    [HttpPost]
    public async Task DeleteMailForwarding(int itemId)
    {
        var deleteMailForwardingResult = await Proxies.MailServers.DeleteMailForwardingAsync(itemId);

        if (deleteMailForwardingResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(deleteMailForwardingResult);
        }
    }

    [HttpPost]
    public async Task<MailGroupUi> GetMailGroup(int itemId)
    {
        var mailGroup = await Proxies.MailServers.GetMailGroupAsync(itemId);

        return WebMapper.ToMailGroupUi(mailGroup);
    }

    [HttpPost]
    public async Task UpdateMailGroup(MailGroupUi mailGroup)
    {
        // Groups go straight through the mapper, with no secret handling.
        var updateMailGroupResult = await Proxies.MailServers.UpdateMailGroupAsync(WebMapper.ToMailGroup(mailGroup));

        if (updateMailGroupResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(updateMailGroupResult);
        }
    }

    [HttpPost]
    public async Task AddMailGroup(MailGroupUi mailGroup)
    {
        var addMailGroupResult = await Proxies.MailServers.AddMailGroupAsync(WebMapper.ToMailGroup(mailGroup));

        if (addMailGroupResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(addMailGroupResult);
        }
    }

    [HttpPost]
    public async Task DeleteMailGroup(int itemId)
    {
        var deleteMailGroupResult = await Proxies.MailServers.DeleteMailGroupAsync(itemId);

        if (deleteMailGroupResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(deleteMailGroupResult);
        }
    }

    [HttpPost]
    public async Task<MailAccountUi> GetMailAccount(int itemId)
    {
        var mailAccount = await Proxies.MailServers.GetMailAccountAsync(itemId);
        var ui = WebMapper.ToMailAccountUi(mailAccount);
        // A fetched account is shown as having a stored password only when one is stored, the
        // same as on the list path.
        if (ui is not null && mailAccount is not null) ui.UseExistingPassword = StoredSecret.IsStored(mailAccount.Password, mailAccount.UseExistingPassword);
        return ui;
    }

    [HttpPost]
    public async Task UpdateMailAccount(MailAccountUi mailAccount)
    {
        var mailAccountObj = WebMapper.ToMailAccount(mailAccount);
        // As with mail lists, the posted flag chooses between keeping the stored password and
        // sending the posted one.
        mailAccountObj.Password = StoredSecret.KeepOrReplace(mailAccount.UseExistingPassword, mailAccount.Password);
        var updateMailAccountResult = await Proxies.MailServers.UpdateMailAccountAsync(mailAccountObj);

        if (updateMailAccountResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(updateMailAccountResult);
        }
    }

    [HttpPost]
    public async Task AddMailAccount(MailAccountUi mailAccount)
    {
        // Unlike AddMailList, the mapped account is sent without StoredSecret handling of its
        // password.
        var addMailAccountResult = await Proxies.MailServers.AddMailAccountAsync(WebMapper.ToMailAccount(mailAccount));

        if (addMailAccountResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(addMailAccountResult);
        }
    }

    [HttpPost]
    public async Task DeleteMailAccount(int itemId)
    {
        var deleteMailAccountResult = await Proxies.MailServers.DeleteMailAccountAsync(itemId);

        if (deleteMailAccountResult.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(deleteMailAccountResult);
        }
    }
}

/*
 * Exposes mail server administration (domains, domain aliases, DKIM certificates, accounts, mail
 * aliases, groups and lists) as client calls that each POST one payload to a path under
 * MailServer/ and unwrap the reply. Every operation comes in a blocking form and an async form
 * that send the same path and payload. The blocking form runs the same request through
 * AsyncHelpers.RunSync. Paths are resolved by EnviromentHelper.GetUri and sent with
 * SendPostRequestAsync, which comes from ServiceProxy. A reply whose IsSuccess is false becomes a
 * thrown exception from GetException; otherwise Data is returned or, for commands, ignored.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Core.Server.Client;

/// <summary>
/// Declares no fields of its own, so each call stands alone on the client side: one request, one
/// check, one return. A new operation should follow the same pattern and be added in both the
/// blocking and the async form, using the same path string in each.
/// </summary>
public class MailServerProxy : ServiceProxy
{
    /// <summary>
    /// Sends the bare domain name as the whole request body, not wrapped in an object, and returns
    /// the server's boolean unchanged.
    /// </summary>
    public bool DomainExists(string domainName)
    {
        // The two type arguments are the expected Data type and the payload type. Passing object
        // as the payload type lets one call shape serve strings, empty objects and anonymous
        // objects alike.
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/DomainExists"), domainName));

        // Success is judged only by the response flag. A failed call never reaches the return, so
        // callers never see a default false standing in for an error.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        // Data is returned with no null or empty check, so whatever value the success response
        // carries reaches the caller as is.
        return response.Data;
    }

    /// <summary>
    /// Async twin of DomainExists. Awaiting the request keeps the calling thread free, and the
    /// exception from GetException faults the returned task rather than being thrown synchronously.
    /// </summary>
    public async Task<bool> DomainExistsAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/DomainExists"), domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Same request shape as DomainExists, but Data is read as a MailDomain. Any change to the path
    /// or payload here must be mirrored in GetDomainAsync.
    /// </summary>
    public MailDomain GetDomain(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailDomain, object>(EnviromentHelper.GetUri("MailServer/GetDomain"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    public async Task<MailDomain> GetDomainAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<MailDomain, object>(EnviromentHelper.GetUri("MailServer/GetDomain"), domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Lists every domain; the call takes no filter, so the result is whatever the server returns
    /// for an empty request.
    /// </summary>
    public string[] GetDomains()
    {
        // An empty anonymous object is posted because the request still needs a body even though
        // no argument is passed.
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MailServer/GetDomains"), new { }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetDomains, sending the same empty body to the same path.
    /// </summary>
    public async Task<string[]> GetDomainsAsync()
    {
        var response =
            await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MailServer/GetDomains"), new { });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Posts the whole MailDomain as the body and returns nothing; success is signalled only by the
    /// absence of an exception.
    /// </summary>
    public void CreateDomain(MailDomain domain)
    {
        // With a single type argument, the argument names the payload type and no Data is read
        // back.
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailDomain>(EnviromentHelper.GetUri("MailServer/CreateDomain"), domain));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of CreateDomain with the same payload and path.
    /// </summary>
    public async Task CreateDomainAsync(MailDomain domain)
    {
        var response = await SendPostRequestAsync<MailDomain>(EnviromentHelper.GetUri("MailServer/CreateDomain"), domain);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Shares its payload shape with CreateDomain; only the path tells the server whether to create
    /// or update.
    /// </summary>
    public void UpdateDomain(MailDomain domain)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailDomain>(EnviromentHelper.GetUri("MailServer/UpdateDomain"), domain));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of UpdateDomain; a failed update surfaces as a faulted task.
    /// </summary>
    public async Task UpdateDomainAsync(MailDomain domain)
    {
        var response = await SendPostRequestAsync<MailDomain>(EnviromentHelper.GetUri("MailServer/UpdateDomain"), domain);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Removes a domain by name alone; the string is the full body, and no result beyond success or
    /// failure is read.
    /// </summary>
    public void DeleteDomain(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteDomain"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of DeleteDomain, using string as the payload type argument just as the blocking
    /// form does.
    /// </summary>
    public async Task DeleteDomainAsync(string domainName)
    {
        var response = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteDomain"), domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }


    /// <summary>
    /// Returns the certificate text held for the domain exactly as the server sends it, with no
    /// parsing or validation here.
    /// </summary>
    public string GetDKIMCert(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MailServer/GetDKIMCert"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetDKIMCert.
    /// </summary>
    public async Task<string> GetDKIMCertAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MailServer/GetDKIMCert"), domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Uses the same request and reply shape as GetDKIMCert and differs only in path. Calling it
    /// when a certificate already exists depends entirely on the server's handling.
    /// </summary>
    public string GenerateDKIMCert(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MailServer/GenerateDKIMCert"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GenerateDKIMCert; the returned string is passed through untouched.
    /// </summary>
    public async Task<string> GenerateDKIMCertAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MailServer/GenerateDKIMCert"),
                domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Returns the server's boolean as is. What true or false means is decided by the server, not
    /// checked here.
    /// </summary>
    public bool SetEnableDKIMSigning(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/SetEnableDKIMSigning"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of SetEnableDKIMSigning, sent to the same path with the bare domain name.
    /// </summary>
    public async Task<bool> SetEnableDKIMSigningAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/SetEnableDKIMSigning"),
                domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Mirror of SetEnableDKIMSigning on its own path. Both take only the domain name, so the path
    /// alone selects enabling or disabling.
    /// </summary>
    public bool SetDisableDKIMSigning(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/SetDisableDKIMSigning"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of SetDisableDKIMSigning.
    /// </summary>
    public async Task<bool> SetDisableDKIMSigningAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/SetDisableDKIMSigning"),
                domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The first call in this class that needs two values, so they travel together in an anonymous
    /// object instead of as a bare string.
    /// </summary>
    public bool DomainAliasExists(string domainName, string aliasName)
    {
        // The anonymous object's property names are taken from the parameter names, so renaming
        // domainName or aliasName renames the fields in the posted payload.
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/DomainAliasExists"),
                new { domainName, aliasName }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of DomainAliasExists with the same two-field body.
    /// </summary>
    public async Task<bool> DomainAliasExistsAsync(string domainName, string aliasName)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/DomainAliasExists"),
                new { domainName, aliasName });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Takes only the domain name as the body and returns the alias names as a string array.
    /// </summary>
    public string[] GetDomainAliases(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MailServer/GetDomainAliases"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetDomainAliases.
    /// </summary>
    public async Task<string[]> GetDomainAliasesAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MailServer/GetDomainAliases"),
                domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Here SendPostRequestAsync is called with no type arguments, so the payload type is inferred
    /// from the anonymous object and no Data is read.
    /// </summary>
    public void AddDomainAlias(string domainName, string aliasName)
    {
        // Sends the same two-field shape as DomainAliasExists, so the server sees matching field
        // names for lookup, add and delete.
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(EnviromentHelper.GetUri("MailServer/AddDomainAlias"),
                new { domainName, aliasName }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of AddDomainAlias.
    /// </summary>
    public async Task AddDomainAliasAsync(string domainName, string aliasName)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MailServer/AddDomainAlias"),
            new { domainName, aliasName });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Removes the pairing given by both names; both fields are always sent together in one body.
    /// </summary>
    public void DeleteDomainAlias(string domainName, string aliasName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(EnviromentHelper.GetUri("MailServer/DeleteDomainAlias"),
                new { domainName, aliasName }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of DeleteDomainAlias.
    /// </summary>
    public async Task DeleteDomainAliasAsync(string domainName, string aliasName)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MailServer/DeleteDomainAlias"),
            new { domainName, aliasName });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Checks an account by its name alone, with no domain sent beside it, so the name must be
    /// enough for the server to tell accounts apart.
    /// </summary>
    public bool AccountExists(string accountName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/AccountExists"), accountName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of AccountExists.
    /// </summary>
    public async Task<bool> AccountExistsAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/AccountExists"), accountName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Lists accounts by domain, unlike the single-account calls, which take an account name.
    /// </summary>
    public MailAccount[] GetAccounts(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAccount[], object>(EnviromentHelper.GetUri("MailServer/GetAccounts"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetAccounts; the array is returned as deserialized, with no filtering.
    /// </summary>
    public async Task<MailAccount[]> GetAccountsAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<MailAccount[], object>(EnviromentHelper.GetUri("MailServer/GetAccounts"),
                domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Fetches one account by name; only the name string forms the body.
    /// </summary>
    public MailAccount GetAccount(string accountName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAccount, object>(EnviromentHelper.GetUri("MailServer/GetAccount"), accountName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetAccount.
    /// </summary>
    public async Task<MailAccount> GetAccountAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<MailAccount, object>(EnviromentHelper.GetUri("MailServer/GetAccount"),
                accountName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Posts the whole MailAccount. Whatever fields it carries are sent as they stand, since the
    /// client checks nothing before posting.
    /// </summary>
    public void CreateAccount(MailAccount account)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAccount>(EnviromentHelper.GetUri("MailServer/CreateAccount"), account));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of CreateAccount.
    /// </summary>
    public async Task CreateAccountAsync(MailAccount account)
    {
        var response =
            await SendPostRequestAsync<MailAccount>(EnviromentHelper.GetUri("MailServer/CreateAccount"), account);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Same payload shape as CreateAccount; only the path makes it an update.
    /// </summary>
    public void UpdateAccount(MailAccount account)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAccount>(EnviromentHelper.GetUri("MailServer/UpdateAccount"), account));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of UpdateAccount.
    /// </summary>
    public async Task UpdateAccountAsync(MailAccount account)
    {
        var response =
            await SendPostRequestAsync<MailAccount>(EnviromentHelper.GetUri("MailServer/UpdateAccount"), account);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Deletes by name only and returns nothing, so the caller learns of failure only through the
    /// thrown exception.
    /// </summary>
    public void DeleteAccount(string accountName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteAccount"), accountName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of DeleteAccount.
    /// </summary>
    public async Task DeleteAccountAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteAccount"), accountName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Mail aliases are looked up by their own name, as accounts are, not by domain plus alias as
    /// domain aliases are.
    /// </summary>
    public bool MailAliasExists(string mailAliasName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/MailAliasExists"), mailAliasName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of MailAliasExists.
    /// </summary>
    public async Task<bool> MailAliasExistsAsync(string mailAliasName)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/MailAliasExists"),
            mailAliasName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Lists the MailAlias entries of one domain, with the domain name as the whole body.
    /// </summary>
    public MailAlias[] GetMailAliases(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAlias[], object>(EnviromentHelper.GetUri("MailServer/GetMailAliases"),
                domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetMailAliases.
    /// </summary>
    public async Task<MailAlias[]> GetMailAliasesAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<MailAlias[], object>(
                EnviromentHelper.GetUri("MailServer/GetMailAliases"), domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Returns one MailAlias for the given name; the reply is not checked for null.
    /// </summary>
    public MailAlias GetMailAlias(string mailAliasName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAlias, object>(EnviromentHelper.GetUri("MailServer/GetMailAlias"),
                mailAliasName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetMailAlias.
    /// </summary>
    public async Task<MailAlias> GetMailAliasAsync(string mailAliasName)
    {
        var response =
            await SendPostRequestAsync<MailAlias, object>(EnviromentHelper.GetUri("MailServer/GetMailAlias"),
                mailAliasName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Sends the complete MailAlias object to the create path.
    /// </summary>
    public void CreateMailAlias(MailAlias mailAlias)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAlias>(EnviromentHelper.GetUri("MailServer/CreateMailAlias"), mailAlias));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of CreateMailAlias.
    /// </summary>
    public async Task CreateMailAliasAsync(MailAlias mailAlias)
    {
        var response =
            await SendPostRequestAsync<MailAlias>(EnviromentHelper.GetUri("MailServer/CreateMailAlias"), mailAlias);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Posts the same object shape to the update path.
    /// </summary>
    public void UpdateMailAlias(MailAlias mailAlias)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailAlias>(EnviromentHelper.GetUri("MailServer/UpdateMailAlias"), mailAlias));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of UpdateMailAlias.
    /// </summary>
    public async Task UpdateMailAliasAsync(MailAlias mailAlias)
    {
        var response =
            await SendPostRequestAsync<MailAlias>(EnviromentHelper.GetUri("MailServer/UpdateMailAlias"), mailAlias);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Deletes by alias name alone, following the same string-body pattern as the other delete
    /// calls.
    /// </summary>
    public void DeleteMailAlias(string mailAliasName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteMailAlias"), mailAliasName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of DeleteMailAlias.
    /// </summary>
    public async Task DeleteMailAliasAsync(string mailAliasName)
    {
        var response =
            await SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteMailAlias"), mailAliasName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }


    /// <summary>
    /// Groups follow the pattern used for accounts: existence, lookup and delete by name, listing
    /// by domain, and create and update with the full object.
    /// </summary>
    public bool GroupExists(string groupName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/GroupExists"), groupName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GroupExists.
    /// </summary>
    public async Task<bool> GroupExistsAsync(string groupName)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/GroupExists"),
                groupName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Lists the groups of one domain as MailGroup objects.
    /// </summary>
    public MailGroup[] GetGroups(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailGroup[], object>(EnviromentHelper.GetUri("MailServer/GetGroups"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetGroups.
    /// </summary>
    public async Task<MailGroup[]> GetGroupsAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<MailGroup[], object>(EnviromentHelper.GetUri("MailServer/GetGroups"),
                domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Fetches one group by name.
    /// </summary>
    public MailGroup GetGroup(string groupName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailGroup, object>(EnviromentHelper.GetUri("MailServer/GetGroup"), groupName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetGroup.
    /// </summary>
    public async Task<MailGroup> GetGroupAsync(string groupName)
    {
        var response =
            await SendPostRequestAsync<MailGroup, object>(EnviromentHelper.GetUri("MailServer/GetGroup"), groupName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Posts the whole MailGroup to create it.
    /// </summary>
    public void CreateGroup(MailGroup group)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailGroup>(EnviromentHelper.GetUri("MailServer/CreateGroup"), group));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of CreateGroup.
    /// </summary>
    public async Task CreateGroupAsync(MailGroup group)
    {
        var response = await SendPostRequestAsync<MailGroup>(EnviromentHelper.GetUri("MailServer/CreateGroup"), group);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Same body as CreateGroup; only the path differs.
    /// </summary>
    public void UpdateGroup(MailGroup group)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailGroup>(EnviromentHelper.GetUri("MailServer/UpdateGroup"), group));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of UpdateGroup.
    /// </summary>
    public async Task UpdateGroupAsync(MailGroup group)
    {
        var response = await SendPostRequestAsync<MailGroup>(EnviromentHelper.GetUri("MailServer/UpdateGroup"), group);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Deletes a group by name; nothing is returned on success.
    /// </summary>
    public void DeleteGroup(string groupName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteGroup"), groupName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of DeleteGroup.
    /// </summary>
    public async Task DeleteGroupAsync(string groupName)
    {
        var response = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteGroup"), groupName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }


    /// <summary>
    /// Lists follow the same name-based pattern as groups, on their own MailServer/ paths.
    /// </summary>
    public bool ListExists(string listName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/ListExists"), listName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of ListExists.
    /// </summary>
    public async Task<bool> ListExistsAsync(string listName)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MailServer/ListExists"),
            listName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Lists the MailList entries of one domain.
    /// </summary>
    public MailList[] GetLists(string domainName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailList[], object>(EnviromentHelper.GetUri("MailServer/GetLists"), domainName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetLists.
    /// </summary>
    public async Task<MailList[]> GetListsAsync(string domainName)
    {
        var response =
            await SendPostRequestAsync<MailList[], object>(EnviromentHelper.GetUri("MailServer/GetLists"),
                domainName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Fetches one list by name; the reply is returned unchecked.
    /// </summary>
    public MailList GetList(string listName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailList, object>(EnviromentHelper.GetUri("MailServer/GetList"), listName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetList.
    /// </summary>
    public async Task<MailList> GetListAsync(string listName)
    {
        var response =
            await SendPostRequestAsync<MailList, object>(EnviromentHelper.GetUri("MailServer/GetList"), listName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Posts the whole MailList to create it.
    /// </summary>
    public void CreateList(MailList list)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailList>(EnviromentHelper.GetUri("MailServer/CreateList"), list));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of CreateList.
    /// </summary>
    public async Task CreateListAsync(MailList list)
    {
        var response = await SendPostRequestAsync<MailList>(EnviromentHelper.GetUri("MailServer/CreateList"), list);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Same payload as CreateList, sent to the update path.
    /// </summary>
    public void UpdateList(MailList list)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<MailList>(EnviromentHelper.GetUri("MailServer/UpdateList"), list));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of UpdateList.
    /// </summary>
    public async Task UpdateListAsync(MailList list)
    {
        var response = await SendPostRequestAsync<MailList>(EnviromentHelper.GetUri("MailServer/UpdateList"), list);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Deletes a list by name, the last of the name-based deletes, all of which send a bare string
    /// body.
    /// </summary>
    public void DeleteList(string listName)
    {
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteList"), listName));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of DeleteList; a failed delete faults the returned task through GetException.
    /// </summary>
    public async Task DeleteListAsync(string listName)
    {
        var response = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("MailServer/DeleteList"), listName);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }
}

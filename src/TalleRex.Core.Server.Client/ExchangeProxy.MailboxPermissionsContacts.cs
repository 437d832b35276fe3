/*
 * Sends Exchange mailbox, address, permission, statistics, out-of-office, public folder mailbox
 * and contact operations to a remote service. Each call posts its arguments to a relative
 * "Exchange/..." route that EnviromentHelper.GetUri resolves. Every operation except the
 * advanced-settings call comes in a pair. The async member awaits SendPostRequestAsync directly,
 * and the blocking member runs the same request through AsyncHelpers.RunSync, so both members of a
 * pair must keep the same route and payload shape. Every method checks IsSuccess on the response
 * and throws the exception it supplies; read methods then return its Data without further checks.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client;

public partial class ExchangeProxy
{
    /// <summary>
    /// This operation has only an async form. All arguments go into one anonymous object whose
    /// property names come from the parameter names. Renaming a parameter therefore renames the
    /// field in the payload, and that includes the spellings recoverabelItemsSpace and
    /// recoverabelItemsWarning. Quota sizes are long and message size limits are int, and no range
    /// or ordering check between the warning and prohibit limits is made before sending.
    /// </summary>
    public async Task SetMailboxAdvancedSettingsAsync(string organizationId, string accountName, bool enablePOP, bool enableIMAP, bool enableOWA, bool enableMAPI, bool enableActiveSync, long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays, int maxRecipients, int maxSendMessageSizeKB, int maxReceiveMessageSizeKB, bool enabledLitigationHold, long recoverabelItemsSpace, long recoverabelItemsWarning, string litigationHoldUrl, string litigationHoldMsg, int litigationHoldDuration)
    {
        // The non-generic SendPostRequestAsync overload is used because no result payload is read
        // back; only the success flag of the ApiResponse is checked.
        ApiResponse response =
            await SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetMailboxAdvancedSettings"),
                new { organizationId, accountName, enablePOP, enableIMAP, enableOWA, enableMAPI, enableActiveSync, issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays, maxRecipients, maxSendMessageSizeKB, maxReceiveMessageSizeKB, enabledLitigationHold, recoverabelItemsSpace, recoverabelItemsWarning, litigationHoldUrl, litigationHoldMsg, litigationHoldDuration } ,
                true)
            ;
        // On failure the caller receives the exception built by GetException, so an unsuccessful
        // call never completes normally and there is no retry.
        if(!response.IsSuccess)
        {
            throw response.GetException();
        }

    }

    /// <summary>
    /// This is the blocking counterpart of GetMailboxEmailAddressesAsync. It posts the same route
    /// with the bare account name as the whole body rather than a wrapped object.
    /// </summary>
    public Providers.Base.HostedSolution.ExchangeEmailAddress[] GetMailboxEmailAddresses(string accountName)
    {
        // The request is started inside a lambda so that RunSync invokes it. RunSync returns only
        // once the request has finished, so the caller's thread waits for the remote call.
        var response =
            AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeEmailAddress[], object>(
                        EnviromentHelper.GetUri("Exchange/GetMailboxEmailAddresses"),accountName,true))
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }

        // Data is returned as received, with no null or emptiness check on the array.
        return response.Data;
    }
    /// <summary>
    /// This is the awaited form of GetMailboxEmailAddresses, using the same route and the same bare
    /// account-name body.
    /// </summary>
    public async Task<Providers.Base.HostedSolution.ExchangeEmailAddress[]> GetMailboxEmailAddressesAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeEmailAddress[], object>(
                    EnviromentHelper.GetUri("Exchange/GetMailboxEmailAddresses"),accountName,true)
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The account name and the complete address array are sent together in one payload. This
    /// method does no merging with the mailbox's current addresses, and a null or empty array is
    /// sent unchanged.
    /// </summary>
    public void SetMailboxEmailAddresses(string accountName, string[] emailAddresses)
    {
        // The non-generic overload is used inside RunSync here, so only IsSuccess and GetException
        // of the response are used.
        var response =
            AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync(
                        EnviromentHelper.GetUri("Exchange/SetMailboxEmailAddresses"),
                        new { accountName, emailAddresses },
                        true))
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }

    }
    /// <summary>
    /// This is the async twin of SetMailboxEmailAddresses, with the same route and the same
    /// accountName and emailAddresses payload, awaited instead of run through RunSync.
    /// </summary>
    public async Task SetMailboxEmailAddressesAsync(string accountName, string[] emailAddresses)
    {
        var response =
            await SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetMailboxEmailAddresses"),
                    new { accountName, emailAddresses },
                    true)
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Only one address is sent here, unlike SetMailboxEmailAddresses, which sends the whole list.
    /// Nothing here checks that the address is already among the mailbox's addresses.
    /// </summary>
    public void SetMailboxPrimaryEmailAddress(string accountName, string emailAddress)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetMailboxPrimaryEmailAddress"),
                    new { accountName, emailAddress },
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This is the async twin of SetMailboxPrimaryEmailAddress, with the same route and payload.
    /// </summary>
    public async Task SetMailboxPrimaryEmailAddressAsync(string accountName, string emailAddress)
    {
        var response =
            await SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetMailboxPrimaryEmailAddress"),
                    new { accountName, emailAddress },
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Five grant lists travel together in one request: three string arrays of account names and
    /// two ExchangeAccount arrays for calendar and contact access. Each call therefore carries the
    /// full set of lists. Null or empty arrays are placed in the payload as they are, without
    /// defaulting.
    /// </summary>
    public void SetMailboxPermissions(string organizationId, string accountName, string[] sendAsAccounts, string[] fullAccessAccounts, string[] onBehalfOfAccounts, Providers.Base.HostedSolution.ExchangeAccount[] calendarAccounts, Providers.Base.HostedSolution.ExchangeAccount[] contactAccounts)
    {
        // The organization id is sent beside the account name, so the payload has seven fields,
        // and the async version must list them identically.
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetMailboxPermissions"),
                    new { organizationId, accountName, sendAsAccounts, fullAccessAccounts, onBehalfOfAccounts, calendarAccounts, contactAccounts },
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

    }
    /// <summary>
    /// This is the awaited twin of SetMailboxPermissions, with the same route and the same
    /// seven-field payload.
    /// </summary>
    public async Task SetMailboxPermissionsAsync(string organizationId, string accountName, string[] sendAsAccounts, string[] fullAccessAccounts, string[] onBehalfOfAccounts, Providers.Base.HostedSolution.ExchangeAccount[] calendarAccounts, Providers.Base.HostedSolution.ExchangeAccount[] contactAccounts)
    {
        var response =
            await
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetMailboxPermissions"),
                    new { organizationId, accountName, sendAsAccounts, fullAccessAccounts, onBehalfOfAccounts, calendarAccounts, contactAccounts },
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// The permissions read returns an ExchangeMailbox declared nullable, so callers must handle a
    /// missing Data even after a successful response.
    /// </summary>
    public Providers.Base.HostedSolution.ExchangeMailbox? GetMailboxPermissions(string organizationId, string accountName)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeMailbox, object>(
                    EnviromentHelper.GetUri("Exchange/GetMailboxPermissions"),
                    new { organizationId, accountName },
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        // This line is reached only after IsSuccess held, and Data is passed through unchanged.
        return response.Data;
    }
    /// <summary>
    /// This is the async twin of GetMailboxPermissions, sending the same organizationId and
    /// accountName object.
    /// </summary>
    public async Task<Providers.Base.HostedSolution.ExchangeMailbox?> GetMailboxPermissionsAsync(string organizationId, string accountName)
    {
        var response =
            await SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeMailbox, object>(
                    EnviromentHelper.GetUri("Exchange/GetMailboxPermissions"),
                    new { organizationId, accountName },
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Statistics are read for one account, and the account name is sent as the entire body rather
    /// than inside an object.
    /// </summary>
    public Providers.Base.HostedSolution.ExchangeMailboxStatistics? GetMailboxStatistics(string accountName)
    {
        var response =
             AsyncHelpers.RunSync(() =>
                 SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeMailboxStatistics, object>(
                     EnviromentHelper.GetUri("Exchange/GetMailboxStatistics"),
                     accountName,
                     true))
             ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// This is the async twin of GetMailboxStatistics, with the same route and bare account-name
    /// body.
    /// </summary>
    public async Task<Providers.Base.HostedSolution.ExchangeMailboxStatistics?> GetMailboxStatisticsAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeMailboxStatistics, object>(
                    EnviromentHelper.GetUri("Exchange/GetMailboxStatistics"),
                    accountName,
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This is the batch form: one request carries every account name, and one statistics array
    /// comes back. The code does not pair entries with names, so callers rely on whatever order and
    /// count the service returns. An empty name array is still posted.
    /// </summary>
    public Providers.Base.HostedSolution.ExchangeMailboxStatistics[] GetMailboxesStatisticsForAccounts(string[] accountNames)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeMailboxStatistics[], object>(
                        EnviromentHelper.GetUri("Exchange/GetMailboxesStatisticsForAccounts"),
                        accountNames,
                        true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// This is the async twin of the batch statistics call, with the same route and the
    /// account-name array as the body.
    /// </summary>
    public async Task<Providers.Base.HostedSolution.ExchangeMailboxStatistics[]> GetMailboxesStatisticsForAccountsAsync(string[] accountNames)
    {
        var response =
            await SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeMailboxStatistics[], object>(
                    EnviromentHelper.GetUri("Exchange/GetMailboxesStatisticsForAccounts"),
                    accountNames,
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Out-of-office settings are read for one account. The return type is not declared nullable
    /// here, unlike the statistics and permissions reads, yet Data is passed through in the same
    /// way.
    /// </summary>
    public Providers.Base.HostedSolution.ExchangeOOO GetOOO(string accountName)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeOOO, object>(
                    EnviromentHelper.GetUri("Exchange/GetOOO"),
                    accountName,
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// This is the async twin of GetOOO.
    /// </summary>
    public async Task<Providers.Base.HostedSolution.ExchangeOOO> GetOOOAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeOOO, object>(
                    EnviromentHelper.GetUri("Exchange/GetOOO"),
                    accountName,
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// SetOOO takes the same ExchangeOOO type that GetOOO returns. A read-modify-write round trip
    /// is therefore GetOOO, edit the object, then SetOOO with it.
    /// </summary>
    public void SetOOO(string accountName, Providers.Base.HostedSolution.ExchangeOOO exchangeOoo)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetOOO"),
                    new { accountName, exchangeOoo },
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

    }
    /// <summary>
    /// This is the async twin of SetOOO, with the same accountName and exchangeOoo payload.
    /// </summary>
    public async Task SetOOOAsync(string accountName, Providers.Base.HostedSolution.ExchangeOOO exchangeOoo)
    {
        var response =
            await SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetOOO"),
                    new { accountName, exchangeOoo },
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Unlike the other set operations, this one uses the generic overload and returns the string
    /// array found in the response's Data.
    /// </summary>
    public string[] SetDefaultPublicFolderMailbox(string id, string organizationId, string organizationDistinguishedName)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<string[], object>(
                    EnviromentHelper.GetUri("Exchange/SetDefaultPublicFolderMailbox"),
                    new { id, organizationId, organizationDistinguishedName },
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        // Data is returned without a null check, as in the other reads.
        return response.Data;
    }
    /// <summary>
    /// This is the async twin of SetDefaultPublicFolderMailbox, with the same three-field payload
    /// and string array result.
    /// </summary>
    public async Task<string[]> SetDefaultPublicFolderMailboxAsync(string id, string organizationId, string organizationDistinguishedName)
    {
        var response =
            await SendPostRequestAsync<string[], object>(
                    EnviromentHelper.GetUri("Exchange/SetDefaultPublicFolderMailbox"),
                    new { id, organizationId, organizationDistinguishedName },
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The mailbox type is sent as a free-form string, and no list of allowed values is enforced on
    /// this side.
    /// </summary>
    public void SetMailboxType(string accountName, string type)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetMailboxType"),
                    new { accountName, type },
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

    }
    /// <summary>
    /// This is the async twin of SetMailboxType.
    /// </summary>
    public async Task SetMailboxTypeAsync(string accountName, string type)
    {
        var response =
            await SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetMailboxType"),
                    new { accountName, type },
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// A contact is created from six strings sent in one payload. No field is validated, trimmed or
    /// defaulted before sending.
    /// </summary>
    public void CreateContact(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/CreateContact"),
                    new { organizationId, organizationDistinguishedName, contactDisplayName, contactAccountName, contactEmail, defaultOrganizationDomain },
                    true))
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This is the async twin of CreateContact, and its anonymous object must keep the same six
    /// property names.
    /// </summary>
    public async Task CreateContactAsync(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
    {
        var response =
            await SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/CreateContact"),
                    new { organizationId, organizationDistinguishedName, contactDisplayName, contactAccountName, contactEmail, defaultOrganizationDomain },
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// The account name is the whole body. Any failure the service reports becomes an exception,
    /// and success returns nothing.
    /// </summary>
    public void DeleteContact(string accountName)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/DeleteContact"),
                    accountName,
                    true))
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This is the async twin of DeleteContact.
    /// </summary>
    public async Task DeleteContactAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/DeleteContact"),
                    accountName,
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// ExchangeContact is read here from the general-settings route. The same type is also read
    /// from the mail-flow route by GetContactMailFlowSettings, but this method's return is not
    /// declared nullable.
    /// </summary>
    public Providers.Base.HostedSolution.ExchangeContact GetContactGeneralSettings(string accountName)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeContact, object>(
                EnviromentHelper.GetUri("Exchange/GetContactGeneralSettings"),
                accountName,
                true))
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// This is the async twin of GetContactGeneralSettings.
    /// </summary>
    public async Task<Providers.Base.HostedSolution.ExchangeContact> GetContactGeneralSettingsAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeContact, object>(
                    EnviromentHelper.GetUri("Exchange/GetContactGeneralSettings"),
                    accountName,
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Twenty-six values are sent in one payload. useMapiRichTextFormat is an int rather than a
    /// bool, and every string, empty or null, is forwarded as given.
    /// </summary>
    public void SetContactGeneralSettings(string accountName, string displayName, string email, bool hideFromAddressBook, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string pager, string webPage, string notes, int useMapiRichTextFormat, string defaultDomain)
    {
        // The property names of this anonymous object come from the parameter names, so the sync
        // and async parameter lists must stay identical for both methods to send the same fields.
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetContactGeneralSettings"),
                    new { accountName, displayName, email, hideFromAddressBook, firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName, businessPhone, fax, homePhone, mobilePhone, pager, webPage, notes, useMapiRichTextFormat, defaultDomain },
                    true))
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This is the async twin of SetContactGeneralSettings. Its parameter list and payload must
    /// match the sync version field for field.
    /// </summary>
    public async Task SetContactGeneralSettingsAsync(string accountName, string displayName, string email, bool hideFromAddressBook, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string pager, string webPage, string notes, int useMapiRichTextFormat, string defaultDomain)
    {
        var response =
            await SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetContactGeneralSettings"),
                new { accountName, displayName, email, hideFromAddressBook, firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName, businessPhone, fax, homePhone, mobilePhone, pager, webPage, notes, useMapiRichTextFormat, defaultDomain },
                true)
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// This read is declared nullable, unlike GetContactGeneralSettings, although both pass Data
    /// through unchanged after the success check.
    /// </summary>
    public Providers.Base.HostedSolution.ExchangeContact? GetContactMailFlowSettings(string accountName)
    {
        var response =
                AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeContact, object>(
                        EnviromentHelper.GetUri("Exchange/GetContactMailFlowSettings"),
                        accountName,
                        true))
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// This is the async twin of GetContactMailFlowSettings.
    /// </summary>
    public async Task<Providers.Base.HostedSolution.ExchangeContact?> GetContactMailFlowSettingsAsync(string accountName)
    {
        var response =
            await SendPostRequestAsync<Providers.Base.HostedSolution.ExchangeContact, object>(
                    EnviromentHelper.GetUri("Exchange/GetContactMailFlowSettings"),
                    accountName,
                    true)
            ;

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The accept list, the reject list and the authentication flag travel together. Both arrays
    /// are sent as given, so the caller supplies the complete lists each time.
    /// </summary>
    public void SetContactMailFlowSettings(string accountName, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        var response =
            AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetContactMailFlowSettings"),
                    new { accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication },
                    true))
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }

    }
    /// <summary>
    /// This is the async twin of SetContactMailFlowSettings, with the same route and four-field
    /// payload.
    /// </summary>
    public async Task SetContactMailFlowSettingsAsync(string accountName, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        var response =
            await SendPostRequestAsync(
                    EnviromentHelper.GetUri("Exchange/SetContactMailFlowSettings"),
                    new { accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication },
                    true)
            ;

        if(!response.IsSuccess)
        {
            throw response.GetException();
        }
    }
}

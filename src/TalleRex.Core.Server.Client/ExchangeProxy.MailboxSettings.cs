/*
 * Exchange mailbox and accepted-domain operations are forwarded to a server as requests sent
 * through SendPostRequestAsync, each to a URI that EnviromentHelper.GetUri builds from an
 * "Exchange/<operation>" path named like the method. Every method follows one shape: build a
 * payload, send it, throw the exception from GetException when IsSuccess is false, and otherwise
 * return Data or nothing. The payload is a bare value, a string array, or an anonymous object
 * whose property names come from the parameter names. Most operations come as a synchronous
 * method, which runs the same call inside AsyncHelpers.RunSync, and an awaited Async twin. These
 * methods declare no fields, so calls are independent of one another.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Client;

public partial class ExchangeProxy : ServiceProxy
{
    // ========== 异步方法 ==========

    public async Task<ExchangeItemStatistics[]> GetMailboxesStatisticsAsync(string organizationDistinguishedName)
    {
        // The distinguished name string is the entire payload, with object as the declared body
        // type. No property name wraps it, so renaming this parameter does not change what is
        // sent.
        var response = await SendPostRequestAsync<ExchangeItemStatistics[], object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxesStatistics"),
            organizationDistinguishedName);
        // The success check runs before Data is read. A failed response therefore never reaches
        // the caller; the exception from GetException comes out of the awaited task instead.
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== AddAcceptedDomain ==========

    public void AddAcceptedDomain(string domain)
    {
        // This overload takes only the body type and yields a response whose Data is never read.
        // RunSync hands back the completed response, so IsSuccess can be checked directly on the
        // next line.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/AddAcceptedDomain"), domain));
        // The method returns nothing, so this throw is the caller's only sign of failure. A
        // successful call simply returns.
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// Uses the same path and payload as the synchronous AddAcceptedDomain. Each method builds its
    /// own request, so a change to the path or body must be made in both.
    /// </summary>
    public async Task AddAcceptedDomainAsync(string domain)
    {
        var response = await SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/AddAcceptedDomain"), domain);
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== DeleteAuthoritativeDomain ==========

    public void DeleteAuthoritativeDomain(string domain)
    {
        // The bare domain string is the whole body, as in AddAcceptedDomain, but it goes to a
        // different endpoint path.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/DeleteAuthoritativeDomain"), domain));
        if (!response.IsSuccess) throw response.GetException();
    }

    public async Task DeleteAuthoritativeDomainAsync(string domain)
    {
        var response = await SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/DeleteAuthoritativeDomain"), domain);
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== ChangeAcceptedDomainType ==========

    public void ChangeAcceptedDomainType(string domain, ExchangeAcceptedDomainType domainType)
    {
        // No type arguments are written, so the overload is inferred from the anonymous payload
        // and no result type is requested. The projection syntax creates properties named domain
        // and domainType.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/ChangeAcceptedDomainType"), new { domain, domainType }));
        if (!response.IsSuccess) throw response.GetException();
    }

    /// <summary>
    /// A parameter rename here silently renames a payload property, so both variants must be
    /// renamed together.
    /// </summary>
    public async Task ChangeAcceptedDomainTypeAsync(string domain, ExchangeAcceptedDomainType domainType)
    {
        var response = await SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/ChangeAcceptedDomainType"), new { domain, domainType });
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== GetAuthoritativeDomains ==========

    public string[] GetAuthoritativeDomains()
    {
        // The endpoint needs no arguments, but the <string[], object> overload still takes a body,
        // so an empty anonymous object is sent.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(
            EnviromentHelper.GetUri("Exchange/GetAuthoritativeDomains"), new { }));
        if (!response.IsSuccess) throw response.GetException();
        // Data is returned exactly as received; the client does not filter, sort or copy the
        // array.
        return response.Data;
    }

    public async Task<string[]> GetAuthoritativeDomainsAsync()
    {
        // Like the synchronous version, this sends an empty object and returns the received array
        // unchanged.
        var response = await SendPostRequestAsync<string[], object>(
            EnviromentHelper.GetUri("Exchange/GetAuthoritativeDomains"), new { });
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== CreateMailEnableUser ==========

    public ExternalLogResult<string> CreateMailEnableUser(string upn, string organizationId,
        string organizationDistinguishedName, string securityGroup, string organizationDomain,
        ExchangeAccountType accountType, string mailboxDatabase, string offlineAddressBook,
        string addressBookPolicy, string accountName, bool enablePOP, bool enableIMAP,
        bool enableOWA, bool enableMAPI, bool enableActiveSync, long issueWarningKB,
        long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays,
        int maxRecipients, int maxSendMessageSizeKB, int maxReceiveMessageSizeKB,
        bool hideFromAddressBook, bool isConsumer, bool enabledLitigationHold,
        long recoverabelItemsSpace, long recoverabelItemsWarning,
        int litigationHoldDuration, ImportInfo importInfo)
    {
        // All 29 parameters go into one anonymous object under their own names, spellings
        // included; for example, recoverabelItemsSpace travels under that exact property name. No
        // value is checked or converted here, so an issueWarningKB of 0 or -1 is sent as given.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLogResult<string>, object>(
            EnviromentHelper.GetUri("Exchange/CreateMailEnableUser"),
            new
            {
                upn, organizationId, organizationDistinguishedName, securityGroup, organizationDomain,
                accountType, mailboxDatabase, offlineAddressBook, addressBookPolicy, accountName,
                enablePOP, enableIMAP, enableOWA, enableMAPI, enableActiveSync,
                issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays,
                maxRecipients, maxSendMessageSizeKB, maxReceiveMessageSizeKB, hideFromAddressBook,
                isConsumer, enabledLitigationHold, recoverabelItemsSpace, recoverabelItemsWarning,
                litigationHoldDuration, importInfo
            }));
        if (!response.IsSuccess) throw response.GetException();
        // The server's ExternalLogResult<string> is returned as a value rather than thrown. The
        // caller gets it only when IsSuccess is true.
        return response.Data;
    }

    /// <summary>
    /// This payload is built separately from the synchronous version's. A member added or removed
    /// in one must be mirrored in the other, or the two calls will send different bodies.
    /// </summary>
    public async Task<ExternalLogResult<string>> CreateMailEnableUserAsync(string upn, string organizationId,
        string organizationDistinguishedName, string securityGroup, string organizationDomain,
        ExchangeAccountType accountType, string mailboxDatabase, string offlineAddressBook,
        string addressBookPolicy, string accountName, bool enablePOP, bool enableIMAP,
        bool enableOWA, bool enableMAPI, bool enableActiveSync, long issueWarningKB,
        long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays,
        int maxRecipients, int maxSendMessageSizeKB, int maxReceiveMessageSizeKB,
        bool hideFromAddressBook, bool isConsumer, bool enabledLitigationHold,
        long recoverabelItemsSpace, long recoverabelItemsWarning,
        int litigationHoldDuration, ImportInfo importInfo)
    {
        var response = await SendPostRequestAsync<ExternalLogResult<string>, object>(
            EnviromentHelper.GetUri("Exchange/CreateMailEnableUser"),
            new
            {
                upn, organizationId, organizationDistinguishedName, securityGroup, organizationDomain,
                accountType, mailboxDatabase, offlineAddressBook, addressBookPolicy, accountName,
                enablePOP, enableIMAP, enableOWA, enableMAPI, enableActiveSync,
                issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays,
                maxRecipients, maxSendMessageSizeKB, maxReceiveMessageSizeKB, hideFromAddressBook,
                isConsumer, enabledLitigationHold, recoverabelItemsSpace, recoverabelItemsWarning,
                litigationHoldDuration, importInfo
            });
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== DeleteMailbox ==========

    public void DeleteMailbox(string accountName)
    {
        // accountName is sent as a bare string, so only its value reaches the endpoint.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/DeleteMailbox"), accountName));
        if (!response.IsSuccess) throw response.GetException();
    }

    public async Task DeleteMailboxAsync(string accountName)
    {
        var response = await SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/DeleteMailbox"), accountName);
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== DisableMailbox ==========

    public void DisableMailbox(string id)
    {
        // The parameter is named id, but as a bare-value body its name never reaches the payload;
        // only the string itself is sent.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/DisableMailbox"), id));
        if (!response.IsSuccess) throw response.GetException();
    }

    public async Task DisableMailboxAsync(string id)
    {
        var response = await SendPostRequestAsync<string>(
            EnviromentHelper.GetUri("Exchange/DisableMailbox"), id);
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== GetMailboxGeneralSettings ==========

    public ExchangeMailbox GetMailboxGeneralSettings(string accountName)
    {
        // A single string is sent as an object body and an ExchangeMailbox is read back. The same
        // result type is used by the mail-flow and advanced-settings getters, each from its own
        // endpoint.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailbox, object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxGeneralSettings"), accountName));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    public async Task<ExchangeMailbox> GetMailboxGeneralSettingsAsync(string accountName)
    {
        var response = await SendPostRequestAsync<ExchangeMailbox, object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxGeneralSettings"), accountName);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== GetMailboxesGeneralSettings ==========

    public ExchangeMailbox[] GetMailboxesGeneralSettings(string[] accountsNames)
    {
        // The whole array is the body. An empty array is not short-circuited here and still makes
        // a round trip.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailbox[], object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxesGeneralSettings"), accountsNames));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    public async Task<ExchangeMailbox[]> GetMailboxesGeneralSettingsAsync(string[] accountsNames)
    {
        var response = await SendPostRequestAsync<ExchangeMailbox[], object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxesGeneralSettings"), accountsNames);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== GetExistsMailboxes ==========

    public string[] GetExistsMailboxes(string[] accountsNames)
    {
        // The array of names goes out unchanged, and the string array in Data is returned as
        // received.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(
            EnviromentHelper.GetUri("Exchange/GetExistsMailboxes"), accountsNames));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    public async Task<string[]> GetExistsMailboxesAsync(string[] accountsNames)
    {
        var response = await SendPostRequestAsync<string[], object>(
            EnviromentHelper.GetUri("Exchange/GetExistsMailboxes"), accountsNames);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== GetExchangeMailboxCalendarSettings ==========

    public ExchangeMailboxCalendarSettings GetExchangeMailboxCalendarSettings(string accountName)
    {
        // The account name is sent bare, and the reply is read as an
        // ExchangeMailboxCalendarSettings.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxCalendarSettings, object>(
            EnviromentHelper.GetUri("Exchange/GetExchangeMailboxCalendarSettings"), accountName));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    public async Task<ExchangeMailboxCalendarSettings> GetExchangeMailboxCalendarSettingsAsync(string accountName)
    {
        var response = await SendPostRequestAsync<ExchangeMailboxCalendarSettings, object>(
            EnviromentHelper.GetUri("Exchange/GetExchangeMailboxCalendarSettings"), accountName);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== SetMailboxGeneralSettings ==========

    public void SetMailboxGeneralSettings(string accountName, bool hideFromAddressBook, bool disabled)
    {
        // Both flags are sent under their parameter names next to accountName. Every call sends
        // both, even if the caller means to change only one.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/SetMailboxGeneralSettings"),
            new { accountName, hideFromAddressBook, disabled }));
        if (!response.IsSuccess) throw response.GetException();
    }

    public async Task SetMailboxGeneralSettingsAsync(string accountName, bool hideFromAddressBook, bool disabled)
    {
        var response = await SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/SetMailboxGeneralSettings"),
            new { accountName, hideFromAddressBook, disabled });
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== SetCalendarSettings ==========

    public void SetCalendarSettings(string id, ExchangeMailboxCalendarSettings calendarSettings)
    {
        // The payload property is named id here, whereas GetExchangeMailboxCalendarSettings sends
        // a bare accountName. calendarSettings is nested inside the anonymous object rather than
        // sent as the body itself.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/SetCalendarSettings"),
            new { id, calendarSettings }));
        if (!response.IsSuccess) throw response.GetException();
    }

    public async Task SetCalendarSettingsAsync(string id, ExchangeMailboxCalendarSettings calendarSettings)
    {
        var response = await SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/SetCalendarSettings"),
            new { id, calendarSettings });
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== GetMailboxMailFlowSettings ==========

    public ExchangeMailbox GetMailboxMailFlowSettings(string accountName)
    {
        // The request has the same shape as GetMailboxGeneralSettings and only the path differs.
        // The two results are separate ExchangeMailbox objects that are never merged here.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailbox, object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxMailFlowSettings"), accountName));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    public async Task<ExchangeMailbox> GetMailboxMailFlowSettingsAsync(string accountName)
    {
        var response = await SendPostRequestAsync<ExchangeMailbox, object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxMailFlowSettings"), accountName);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== SetMailboxMailFlowSettings ==========

    public void SetMailboxMailFlowSettings(string accountName, bool enableForwarding,
        string forwardingAccountName, bool forwardToBoth, string[] sendOnBehalfAccounts,
        string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        // The three account arrays are passed as given, so null or empty arrays reach the payload
        // as they are. forwardingAccountName is sent even when enableForwarding is false.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/SetMailboxMailFlowSettings"),
            new
            {
                accountName, enableForwarding, forwardingAccountName, forwardToBoth,
                sendOnBehalfAccounts, acceptAccounts, rejectAccounts, requireSenderAuthentication
            }));
        if (!response.IsSuccess) throw response.GetException();
    }

    public async Task SetMailboxMailFlowSettingsAsync(string accountName, bool enableForwarding,
        string forwardingAccountName, bool forwardToBoth, string[] sendOnBehalfAccounts,
        string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        // This body must list the same eight members, in name, as the synchronous version.
        var response = await SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/SetMailboxMailFlowSettings"),
            new
            {
                accountName, enableForwarding, forwardingAccountName, forwardToBoth,
                sendOnBehalfAccounts, acceptAccounts, rejectAccounts, requireSenderAuthentication
            });
        if (!response.IsSuccess) throw response.GetException();
    }

    // ========== GetMailboxAdvancedSettings ==========

    public ExchangeMailbox GetMailboxAdvancedSettings(string accountName)
    {
        // The account name is sent bare to the advanced-settings path, and an ExchangeMailbox is
        // read back.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailbox, object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxAdvancedSettings"), accountName));
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    public async Task<ExchangeMailbox> GetMailboxAdvancedSettingsAsync(string accountName)
    {
        var response = await SendPostRequestAsync<ExchangeMailbox, object>(
            EnviromentHelper.GetUri("Exchange/GetMailboxAdvancedSettings"), accountName);
        if (!response.IsSuccess) throw response.GetException();
        return response.Data;
    }

    // ========== SetMailboxAdvancedSettings ==========

    public void SetMailboxAdvancedSettings(string organizationId, string accountName,
        bool enablePOP, bool enableIMAP, bool enableOWA, bool enableMAPI, bool enableActiveSync,
        long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB,
        int keepDeletedItemsDays, int maxRecipients, int maxSendMessageSizeKB,
        int maxReceiveMessageSizeKB, bool enabledLitigationHold, long recoverabelItemsSpace,
        long recoverabelItemsWarning, string litigationHoldUrl, string litigationHoldMsg,
        int litigationHoldDuration)
    {
        // This payload differs from CreateMailEnableUser's: it adds organizationId-first ordering,
        // litigationHoldUrl and litigationHoldMsg, and it has no importInfo or address-book
        // fields. Only the property names matter for the anonymous object, not the order in which
        // they appear.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("Exchange/SetMailboxAdvancedSettings"),
            new
            {
                organizationId, accountName, enablePOP, enableIMAP, enableOWA, enableMAPI, enableActiveSync,
                issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays,
                maxRecipients, maxSendMessageSizeKB, maxReceiveMessageSizeKB, enabledLitigationHold,
                recoverabelItemsSpace, recoverabelItemsWarning, litigationHoldUrl, litigationHoldMsg,
                litigationHoldDuration
            }));
        // The method returns nothing, so success is silent and any failure surfaces only as the
        // exception from GetException.
        if (!response.IsSuccess) throw response.GetException();
    }
}

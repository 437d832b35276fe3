/*
 * Forwards Exchange Online and Microsoft Online operations to a remote server as HTTP POST
 * requests: outbound connectors, mobile devices and remote wipe, mailbox storage and usage,
 * mailbox type lookup and service health. Each method builds its URI from
 * "MicrosoftOnlineServices/" plus its own name without the Async suffix. It sends either a single
 * argument or an anonymous object of its parameters as the body, and turns a failed response into
 * the exception that response supplies. Synchronous methods pass the request through RunSync,
 * while their Async twins await it, and each such pair posts the same body to the same route. The
 * class keeps no state of its own between calls.
 */
#region

using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using static TalleRex.Base.BaseProxy.Helpers.AsyncHelpers;

#endregion

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    // --- GetOutboundConnectorList ---
    public ExchangeOnlineOutboundConnector[] GetOutboundConnectorList(
        ExchangeOnlineCredentials credentials)
    {
        // The list request sends the credentials object itself as the body, not wrapped in an
        // anonymous object as the other credential calls do, so the server receives the credential
        // members at the top level.
        var resp = RunSync(() =>
            SendPostRequestAsync<ExchangeOnlineOutboundConnector[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOutboundConnectorList"),
                credentials));

        // A failed response is never handed back; GetException supplies what is thrown, so callers
        // learn of errors only through exceptions.
        if (!resp.IsSuccess) throw resp.GetException();

        // Data is passed through as received, with no null or empty check in this method.
        return resp.Data;
    }

    // --- GetOutboundConnectorList (Async) ---
    public async Task<ExchangeOnlineOutboundConnector[]> GetOutboundConnectorListAsync(
        ExchangeOnlineCredentials credentials)
    {
        // Same route and the same bare credentials body as the synchronous list call, so a change
        // to the endpoint must be made in both.
        var resp = await SendPostRequestAsync<ExchangeOnlineOutboundConnector[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOutboundConnectorList"),
            credentials);

        // Failure handling matches the synchronous version, but here the exception surfaces
        // through the awaited task.
        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetOutboundConnector ---
    public ExchangeOnlineOutboundConnector GetOutboundConnector(
        ExchangeOnlineCredentials credentials,
        string identity)
    {
        // The anonymous object takes its property names from the variables, so the body carries
        // members named credentials and identity, and renaming either parameter renames the field
        // sent.
        var resp = RunSync(() =>
            SendPostRequestAsync<ExchangeOnlineOutboundConnector, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOutboundConnector"),
                new
                {
                    credentials, identity
                }));

        // On success the single connector found by identity is returned; on failure nothing is
        // returned.
        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetOutboundConnector (Async) ---
    public async Task<ExchangeOnlineOutboundConnector> GetOutboundConnectorAsync(
        ExchangeOnlineCredentials credentials,
        string identity)
    {
        // Mirrors GetOutboundConnector; the only difference is that this awaits the request
        // instead of going through RunSync.
        var resp = await SendPostRequestAsync<ExchangeOnlineOutboundConnector, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOutboundConnector"),
            new
            {
                credentials, identity
            });

        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- SetOutboundConnector ---
    public void SetOutboundConnector(
        ExchangeOnlineCredentials credentials,
        ExchangeOnlineOutboundConnector connector)
    {
        // The non-generic overload is used because no payload is read back; only the response's
        // success flag matters.
        var resp = RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetOutboundConnector"),
                new
                {
                    credentials, connector
                }));

        // Without this check a failed update would pass unnoticed, since the method returns
        // nothing the caller could inspect.
        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- SetOutboundConnector (Async) ---
    public async Task SetOutboundConnectorAsync(
        ExchangeOnlineCredentials credentials,
        ExchangeOnlineOutboundConnector connector)
    {
        // The whole connector object is sent beside the credentials, under the member name
        // connector.
        var resp = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/SetOutboundConnector"),
            new
            {
                credentials, connector
            });

        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- RemoveOutboundConnector ---
    public void RemoveOutboundConnector(
        ExchangeOnlineCredentials credentials,
        string identity)
    {
        // Removal is keyed by the same identity string that GetOutboundConnector takes.
        var resp = RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveOutboundConnector"),
                new
                {
                    credentials, identity
                }));

        // A failed removal throws here; success returns with no result.
        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- RemoveOutboundConnector (Async) ---
    public async Task RemoveOutboundConnectorAsync(
        ExchangeOnlineCredentials credentials,
        string identity)
    {
        // Same route and body as RemoveOutboundConnector, awaited rather than run through RunSync.
        var resp = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveOutboundConnector"),
            new
            {
                credentials, identity
            });

        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- GetMobileDevices ---
    public ExchangeOnlineMobileDevice[] GetMobileDevices(
        ExchangeOnlineCredentials credentials,
        string accountName)
    {
        // Devices are selected by accountName, sent as a member of that name alongside the
        // credentials, and come back as an array.
        var resp = RunSync(() =>
            SendPostRequestAsync<ExchangeOnlineMobileDevice[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMobileDevices"),
                new
                {
                    credentials, accountName
                }));

        // Throwing here keeps a failed lookup from being read as an account with no devices.
        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetMobileDevices (Async) ---
    public async Task<ExchangeOnlineMobileDevice[]> GetMobileDevicesAsync(
        ExchangeOnlineCredentials credentials,
        string accountName)
    {
        // Asynchronous form of the device list call, with an identical body and route.
        var resp = await SendPostRequestAsync<ExchangeOnlineMobileDevice[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMobileDevices"),
            new
            {
                credentials, accountName
            });

        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetMobileDevice ---
    public ExchangeOnlineMobileDevice GetMobileDevice(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        // A single device is addressed by id, unlike the account-based list call; the wipe, cancel
        // and remove calls below take the same id member.
        var resp = RunSync(() =>
            SendPostRequestAsync<ExchangeOnlineMobileDevice, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMobileDevice"),
                new
                {
                    credentials, id
                }));

        if (!resp.IsSuccess) throw resp.GetException();

        // Returns the one device the server sent for that id.
        return resp.Data;
    }

    // --- GetMobileDevice (Async) ---
    public async Task<ExchangeOnlineMobileDevice> GetMobileDeviceAsync(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        // Same id-based body as GetMobileDevice, awaited.
        var resp = await SendPostRequestAsync<ExchangeOnlineMobileDevice, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMobileDevice"),
            new
            {
                credentials, id
            });

        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- WipeDataFromDevice ---
    public void WipeDataFromDevice(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        // The wipe call returns no data; success is judged solely by the response flag, and no
        // device state comes back.
        var resp = RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/WipeDataFromDevice"),
                new
                {
                    credentials, id
                }));

        // A failed wipe request surfaces as an exception rather than a return value.
        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- WipeDataFromDevice (Async) ---
    public async Task WipeDataFromDeviceAsync(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        var resp = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/WipeDataFromDevice"),
            new
            {
                credentials, id
            });

        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- CancelRemoteWipeRequest ---
    public void CancelRemoteWipeRequest(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        // Cancels by the same device id that WipeDataFromDevice takes, so the two calls pair on
        // that value.
        var resp = RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelRemoteWipeRequest"),
                new
                {
                    credentials, id
                }));

        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- CancelRemoteWipeRequest (Async) ---
    public async Task CancelRemoteWipeRequestAsync(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        // Asynchronous cancel; the body shape must stay the same as in the synchronous method.
        var resp = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelRemoteWipeRequest"),
            new
            {
                credentials, id
            });

        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- RemoveDevice ---
    public void RemoveDevice(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        // Removal also sends only credentials and the device id, with no result data read.
        var resp = RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDevice"),
                new
                {
                    credentials, id
                }));

        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- RemoveDevice (Async) ---
    public async Task RemoveDeviceAsync(
        ExchangeOnlineCredentials credentials,
        string id)
    {
        var resp = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDevice"),
            new
            {
                credentials, id
            });

        if (!resp.IsSuccess) throw resp.GetException();
    }

    // --- GetMailboxStorageUsageDetailed ---
    public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailed(
        ExchangeOnlineCredentials credentials,
        string mailboxName,
        string archiveDatabase,
        bool litigationHoldEnabled)
    {
        // All four parameters travel as one object, so the member names mailboxName,
        // archiveDatabase and litigationHoldEnabled are what the route receives.
        var resp = RunSync(() =>
            SendPostRequestAsync<ExchangeOnlineMailboxStorageUsageDetailed, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxStorageUsageDetailed"),
                new
                {
                    credentials, mailboxName, archiveDatabase, litigationHoldEnabled
                }));

        if (!resp.IsSuccess) throw resp.GetException();

        // The detailed storage usage for the named mailbox is returned as received.
        return resp.Data;
    }

    // --- GetMailboxStorageUsageDetailed (Async) ---
    public async Task<ExchangeOnlineMailboxStorageUsageDetailed> GetMailboxStorageUsageDetailedAsync(
        ExchangeOnlineCredentials credentials,
        string mailboxName,
        string archiveDatabase,
        bool litigationHoldEnabled)
    {
        // Identical body and route to the synchronous storage call; keep both parameter lists in
        // step.
        var resp = await SendPostRequestAsync<ExchangeOnlineMailboxStorageUsageDetailed, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxStorageUsageDetailed"),
            new
            {
                credentials, mailboxName, archiveDatabase, litigationHoldEnabled
            });

        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetMailboxStorageUsageDetailedV2 ---
    public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailedV2(
        ExchangeOnlineCredentials credentials,
        ExchangeOnlineMailboxTableItem exchangeOnlineMailbox)
    {
        // The V2 route takes the whole mailbox table item in place of separate name, archive
        // database and hold values, yet returns the same result type as the first version.
        var resp = RunSync(() =>
            SendPostRequestAsync<ExchangeOnlineMailboxStorageUsageDetailed, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxStorageUsageDetailedV2"),
                new
                {
                    credentials, exchangeOnlineMailbox
                }));

        if (!resp.IsSuccess) throw resp.GetException();

        // Callers of either version get the same result type, so they can switch between the two
        // routes without changing how they read it.
        return resp.Data;
    }

    // --- GetMailboxStorageUsageDetailedV2 (Async) ---
    public async Task<ExchangeOnlineMailboxStorageUsageDetailed>
        GetMailboxStorageUsageDetailedV2Async(ExchangeOnlineCredentials credentials,
            ExchangeOnlineMailboxTableItem exchangeOnlineMailbox)
    {
        // Asynchronous V2 request with the same member names, credentials and
        // exchangeOnlineMailbox.
        var resp = await SendPostRequestAsync<ExchangeOnlineMailboxStorageUsageDetailed, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxStorageUsageDetailedV2"),
            new
            {
                credentials, exchangeOnlineMailbox
            });

        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetMailboxesUsageDetails ---
    public MailboxUsageDetail[] GetMailboxesUsageDetails(
        string tenantId)
    {
        // Unlike the credential-based calls, this sends only the tenant id string as the body, not
        // wrapped in an object.
        var resp = RunSync(() =>
            SendPostRequestAsync<MailboxUsageDetail[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesUsageDetails"),
                tenantId));

        if (!resp.IsSuccess) throw resp.GetException();

        // One usage detail entry per item the server returns for the tenant.
        return resp.Data;
    }

    // --- GetMailboxesUsageDetails (Async) ---
    public async Task<MailboxUsageDetail[]> GetMailboxesUsageDetailsAsync(
        string tenantId)
    {
        // The bare tenant id body matches the synchronous version.
        var resp = await SendPostRequestAsync<MailboxUsageDetail[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesUsageDetails"),
            tenantId);

        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetMailboxTypeIfExists ---
    public string GetMailboxTypeIfExists(
        string tenantId,
        string userPrincipalName)
    {
        // Sends tenantId and userPrincipalName together without any credentials; the result is
        // whatever string the server places in Data.
        var resp = RunSync(() =>
            SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxTypeIfExists"),
                new
                {
                    tenantId, userPrincipalName
                }));

        if (!resp.IsSuccess) throw resp.GetException();

        // The string result is returned as received, with no check or conversion here.
        return resp.Data;
    }

    // --- GetMailboxTypeIfExists (Async) ---
    public async Task<string> GetMailboxTypeIfExistsAsync(
        string tenantId,
        string userPrincipalName)
    {
        // Asynchronous form of the mailbox type lookup with the same two members.
        var resp = await SendPostRequestAsync<string, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxTypeIfExists"),
            new
            {
                tenantId, userPrincipalName
            });

        if (!resp.IsSuccess) throw resp.GetException();

        return resp.Data;
    }

    // --- GetHealthOverviews ---
    public ServiceHealth[] GetHealthOverviews(
        OrganizationO365Settings o365Settings)
    {
        // The organization settings object itself is the body, much as the connector list call
        // sends the bare credentials.
        var resp = RunSync(() =>
            SendPostRequestAsync<ServiceHealth[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetHealthOverviews"),
                o365Settings));

        // A failed health query throws instead of yielding an empty array.
        if (!resp.IsSuccess) throw resp.GetException();

        // Returns the service health entries as an array.
        return resp.Data;
    }
}

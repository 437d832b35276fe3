/*
 * Forwards Exchange Online distribution-group and mailbox operations to a remote service by
 * posting to routes under MicrosoftOnlineServices, each resolved through EnviromentHelper.GetUri.
 * Each operation has a blocking method that runs the inherited SendPostRequestAsync through
 * AsyncHelpers.RunSync, and most also have an awaitable Async twin that sends the same request.
 * Every method packs its arguments into an anonymous object and posts it. When IsSuccess is false
 * it throws the exception the response builds; otherwise the getters return the response's Data.
 * These methods read and write no fields, and credentials are passed in on every call.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        
        /// <summary>
        /// The payload is an anonymous object whose property names come from the parameter names,
        /// so renaming credentials or newSettings changes the field names the endpoint receives.
        /// </summary>
        public void SetDistributionGroupGeneralSettings(ExchangeOnlineCredentials credentials, ExchangeOnlineDistributionGroupGeneralSettings newSettings)
        {
            // The non-generic SendPostRequestAsync is used because nothing is read back. RunSync
            // hands back the response itself rather than a task, so IsSuccess can be checked
            // directly without awaiting.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupGeneralSettings"), new { credentials, newSettings}));
            // A failed response never returns quietly: the exception it builds is thrown, so
            // callers learn of server-side errors only by catching it.
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Sends the same route and payload and follows the same failure rule as the blocking
        /// version, but the caller awaits it instead of blocking.
        /// </summary>
        public async Task SetDistributionGroupGeneralSettingsAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDistributionGroupGeneralSettings newSettings)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupGeneralSettings"), new { credentials, newSettings});
            if (!response.IsSuccess) throw response.GetException();
        }
        
        /// <summary>
        /// Posts the whole managedBy array for the group named by identity. The server decides how
        /// an empty or null array is treated, since the client forwards it unchanged.
        /// </summary>
        public void SetDistributionGroupManagers(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] managedBy)
        {
            // The anonymous object has the three properties credentials, identity and managedBy.
            // The endpoint is expected to bind those names, so their order here does not matter
            // but their spelling does.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupManagers"), new { credentials, identity, managedBy}));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Awaitable twin of SetDistributionGroupManagers with the identical route and payload.
        /// </summary>
        public async Task SetDistributionGroupManagersAsync(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] managedBy)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupManagers"), new { credentials, identity, managedBy});
            if (!response.IsSuccess) throw response.GetException();
        }
        
        /// <summary>
        /// The generic overload takes the expected result type first and the payload type second.
        /// The payload is an anonymous type that cannot be named, so object is given for it.
        /// </summary>
        public ExchangeOnlineMailbox GetExchangeOnlineMailbox(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineMailbox, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailbox"), (new { credentials, identity})));
            if (!response.IsSuccess) throw response.GetException();
            // Data is returned only after IsSuccess has been checked, so a failed lookup surfaces
            // as an exception and not as a default value.
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of the mailbox lookup, with the same route and the same check before Data
        /// is returned.
        /// </summary>
        public async Task<ExchangeOnlineMailbox> GetExchangeOnlineMailboxAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineMailbox, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailbox"), (new { credentials, identity}));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        
        /// <summary>
        /// Reads the group's addresses as an array of the same element type that
        /// SetDistributionGroupEmailAdresses posts. A caller can therefore read the list, edit it
        /// and send it back whole.
        /// </summary>
        public ExchangeOnlineEmailAddress[] GetDistributionGroupEmailAdresses(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineEmailAddress[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDistributionGroupEmailAdresses"), (new { credentials, identity})));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<ExchangeOnlineEmailAddress[]> GetDistributionGroupEmailAdressesAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineEmailAddress[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDistributionGroupEmailAdresses"), (new { credentials, identity}));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        
        /// <summary>
        /// Adds addresses to the credentials and identity payload that the getter uses, and posts
        /// the full array in one request rather than one call per address.
        /// </summary>
        public void SetDistributionGroupEmailAdresses(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineEmailAddress[] addresses)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupEmailAdresses"), new { credentials, identity, addresses}));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Awaitable twin of the address update, with the same route and payload.
        /// </summary>
        public async Task SetDistributionGroupEmailAdressesAsync(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineEmailAddress[] addresses)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupEmailAdresses"), new { credentials, identity, addresses});
            if (!response.IsSuccess) throw response.GetException();
        }
        
        /// <summary>
        /// Sends a single address and returns the server's boolean. Any failed response throws
        /// instead of yielding false, so a false result always comes from a successful call.
        /// </summary>
        public bool CheckEmailAdressesAvailability(ExchangeOnlineCredentials credentials, ExchangeOnlineEmailAddress address)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckEmailAdressesAvailability"), (new { credentials, address})));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of the availability check, with the same rule that false is only returned
        /// on success.
        /// </summary>
        public async Task<bool> CheckEmailAdressesAvailabilityAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineEmailAddress address)
        {
            var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckEmailAdressesAvailability"), (new { credentials, address}));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        
        /// <summary>
        /// Fetches one distribution group by identity. The payload has the same
        /// credentials-plus-identity shape as the other lookups, and only the route and result type
        /// differ.
        /// </summary>
        public ExchangeOnlineDistributionGroup GetExchangeOnlineDistributionGroup(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineDistributionGroup, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDistributionGroup"), (new { credentials, identity})));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// Awaitable twin of the group lookup.
        /// </summary>
        public async Task<ExchangeOnlineDistributionGroup> GetExchangeOnlineDistributionGroupAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineDistributionGroup, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDistributionGroup"), (new { credentials, identity}));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        
        /// <summary>
        /// Posts an ExchangeOnlineDistributionGroupMemberOfUpdate for the group. The client
        /// forwards the object as given, and nothing is returned beyond the success check.
        /// </summary>
        public void UpdateDistributionGroupMemberOf(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDistributionGroupMemberOfUpdate updates)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDistributionGroupMemberOf"), new { credentials, identity, updates}));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Awaitable form of the member-of update.
        /// </summary>
        public async Task UpdateDistributionGroupMemberOfAsync(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDistributionGroupMemberOfUpdate updates)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDistributionGroupMemberOf"), new { credentials, identity, updates});
            if (!response.IsSuccess) throw response.GetException();
        }
        
        /// <summary>
        /// Returns the same permissions type that SetDistributionGroupPermissions posts, so
        /// permissions can be read, changed and written back as one object.
        /// </summary>
        public ExchangeOnlineDistributionGroupPermissions GetDistributionGroupPermissions(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineDistributionGroupPermissions, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDistributionGroupPermissions"), (new { credentials, identity})));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<ExchangeOnlineDistributionGroupPermissions> GetDistributionGroupPermissionsAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineDistributionGroupPermissions, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDistributionGroupPermissions"), (new { credentials, identity}));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        
        /// <summary>
        /// Sends the permissions object for the identity in a single request. The client applies no
        /// change of its own; what it sends is what the endpoint receives.
        /// </summary>
        public void SetDistributionGroupPermissions(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDistributionGroupPermissions permissions)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupPermissions"), new { credentials, identity, permissions}));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Awaitable twin of the permissions update.
        /// </summary>
        public async Task SetDistributionGroupPermissionsAsync(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDistributionGroupPermissions permissions)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetDistributionGroupPermissions"), new { credentials, identity, permissions});
            if (!response.IsSuccess) throw response.GetException();
        }
        
        /// <summary>
        /// Posts an empty anonymous object with no credentials, so only the route to the service is
        /// exercised. True or false is the server's answer, and a failed response throws instead.
        /// </summary>
        public bool TestConnection()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/TestConnection"), new { }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// Awaitable form of the connection test, with the same empty payload.
        /// </summary>
        public async Task<bool> TestConnectionAsync()
        {
            var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/TestConnection"), new { });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        
        /// <summary>
        /// Enable and disable send the same credentials-plus-identity payload and differ only in
        /// the route they post to.
        /// </summary>
        public void EnableMailbox(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableMailbox"), new { credentials, identity}));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Awaitable twin of EnableMailbox.
        /// </summary>
        public async Task EnableMailboxAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableMailbox"), new { credentials, identity});
            if (!response.IsSuccess) throw response.GetException();
        }
        
        /// <summary>
        /// Posts to the DisableMailbox route with the same payload shape as EnableMailbox, so the
        /// route string alone decides which action the server takes.
        /// </summary>
        public void DisableMailbox(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableMailbox"), new { credentials, identity}));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Awaitable twin of DisableMailbox.
        /// </summary>
        public async Task DisableMailboxAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableMailbox"), new { credentials, identity});
            if (!response.IsSuccess) throw response.GetException();
        }
        
        /// <summary>
        /// Reads the out-of-office settings for one mailbox. This operation has only a blocking
        /// form, which runs through RunSync like the other blocking methods.
        /// </summary>
        public ExchangeOnlineOutOfOffice GetMailboxOofSettings(ExchangeOnlineCredentials credentials, string identity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineOutOfOffice, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxOofSettings"), (new { credentials, identity})));
            if (!response.IsSuccess) throw response.GetException();
            // Data is reached only after the success check above it.
            return response.Data;
        }
        

    }
}

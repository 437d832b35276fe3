/*
 * Sends Exchange management requests to a remote service, one HTTP POST per call, to a route that
 * EnviromentHelper.GetUri builds from an "Exchange/..." path. The requests cover transport agents,
 * journaling contacts and rules, send connectors, mailbox usage and several configuration lists.
 * Most operations come as a pair: a blocking method that wraps SendPostRequestAsync in
 * AsyncHelpers.RunSync, and an awaitable method that awaits the same call. Every method checks
 * IsSuccess on the response and throws the exception from GetException when it is false, so
 * failures reach callers as exceptions rather than return values. Methods with a result return
 * response.Data. This part of the class keeps no state between calls and enforces no order among
 * them.
 */
using System;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeProxy : ServiceProxy
    {
        /// <summary>
        /// Blocks the caller until the POST to Exchange/CopySbrDll completes. The endpoint takes no
        /// arguments, so an empty object is sent as the body, cast to object so the body type
        /// argument is object.
        /// </summary>
        public void CopySbrDll()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/CopySbrDll"), (object)new object()));
            // A failed response is turned into its exception and thrown. On success the method
            // returns and gives no other signal.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of CopySbrDll that posts to the same route. Keep the two route strings
        /// identical if either is changed, or the blocking and awaitable forms will reach different
        /// endpoints.
        /// </summary>
        public async Task CopySbrDllAsync()
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/CopySbrDll"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// The four arguments are packed into an anonymous object whose property names come from
        /// the parameter names. Renaming esUrl, apiKey, logLevel or refreshInterval therefore
        /// changes the field names in the request body. This method checks no ranges, so logLevel
        /// and refreshInterval go to the service exactly as given.
        /// </summary>
        public void EditSbrConfig(string esUrl, string apiKey, int logLevel, int refreshInterval)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/EditSbrConfig"), new { esUrl, apiKey, logLevel, refreshInterval }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Must send the same four-property shape as the blocking EditSbrConfig, so parameter names
        /// in both methods have to stay in step.
        /// </summary>
        public async Task EditSbrConfigAsync(string esUrl, string apiKey, int logLevel, int refreshInterval)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/EditSbrConfig"), new { esUrl, apiKey, logLevel, refreshInterval });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Install, uninstall, enable, disable and restart below all follow the same pattern. Each
        /// posts an empty body and differs from the others only in its route.
        /// </summary>
        public void InstallTransportAgent()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/InstallTransportAgent"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaits the install request instead of blocking, so it can be used on paths where tying
        /// up a thread is unwanted.
        /// </summary>
        public async Task InstallTransportAgentAsync()
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/InstallTransportAgent"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Posts to Exchange/UninstallTransportAgent with an empty body. Any failure the service
        /// reports is rethrown here.
        /// </summary>
        public void UninstallTransportAgent()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/UninstallTransportAgent"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task UninstallTransportAgentAsync()
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/UninstallTransportAgent"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Posts to Exchange/EnableTransportAgent. This client sends no check of whether the agent
        /// is already enabled; it passes the request to the service as is.
        /// </summary>
        public void EnableTransportAgent()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/EnableTransportAgent"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task EnableTransportAgentAsync()
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/EnableTransportAgent"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Posts to Exchange/DisableTransportAgent with an empty body, mirroring
        /// EnableTransportAgent apart from its route.
        /// </summary>
        public void DisableTransportAgent()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/DisableTransportAgent"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task DisableTransportAgentAsync()
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/DisableTransportAgent"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Posts to Exchange/RestartExchangeTransport. The method returns once the response
        /// arrives, and any failure the response reports is rethrown.
        /// </summary>
        public void RestartExchangeTransport()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/RestartExchangeTransport"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task RestartExchangeTransportAsync()
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/RestartExchangeTransport"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Uses the typed overload with string[] as the result type and object as the body type, so
        /// the service's reply is read into response.Data as a string array.
        /// </summary>
        public string[] GetSbrAddresses()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Exchange/GetSbrAddresses"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Data is read only after the success check, so a failed call throws instead of
            // returning a result.
            return response.Data;
        }

        public async Task<string[]> GetSbrAddressesAsync()
        {
            var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Exchange/GetSbrAddresses"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The six strings are bundled into one anonymous object, so each parameter name becomes a
        /// field name in the request. Changing the names in this method or its awaitable twin
        /// alters what the service receives.
        /// </summary>
        public void CreateJournalingContact(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/CreateJournalingContact"), new { organizationId, organizationDistinguishedName, contactDisplayName, contactAccountName, contactEmail, defaultOrganizationDomain }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task CreateJournalingContactAsync(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/CreateJournalingContact"), new { organizationId, organizationDistinguishedName, contactDisplayName, contactAccountName, contactEmail, defaultOrganizationDomain });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Fetches the full list of send connectors with an empty body. The array is returned as it
        /// came in response.Data.
        /// </summary>
        public ExchangeSendConnector[] GetSendConnectors()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeSendConnector[], object>(EnviromentHelper.GetUri("Exchange/GetSendConnectors"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<ExchangeSendConnector[]> GetSendConnectorsAsync()
        {
            var response = await SendPostRequestAsync<ExchangeSendConnector[], object>(EnviromentHelper.GetUri("Exchange/GetSendConnectors"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The connector name itself is the whole body and is not wrapped in an object with a name
        /// field. It is cast to object to fit the generic overload whose body type is object.
        /// </summary>
        public ExchangeSendConnector GetSendConnector(string name)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeSendConnector, object>(EnviromentHelper.GetUri("Exchange/GetSendConnector"), (object)name));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<ExchangeSendConnector> GetSendConnectorAsync(string name)
        {
            var response = await SendPostRequestAsync<ExchangeSendConnector, object>(EnviromentHelper.GetUri("Exchange/GetSendConnector"), (object)name);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Posts the whole connector object as the body. It uses the overload with no result type
        /// because nothing comes back beyond success or failure.
        /// </summary>
        public void SetSendConnector(ExchangeSendConnector sendConnector)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/SetSendConnector"), sendConnector));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task SetSendConnectorAsync(ExchangeSendConnector sendConnector)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/SetSendConnector"), sendConnector);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Sends the name as a bare string body without the object cast used in GetSendConnector,
        /// through the overload that has no result type.
        /// </summary>
        public void RemoveSendConnector(string name)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/RemoveSendConnector"), name));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task RemoveSendConnectorAsync(string name)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/RemoveSendConnector"), name);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Looks up a journaling rule by the email address, sent alone as the request body. The
        /// rule is returned from response.Data.
        /// </summary>
        public JournalingEmailRule GetJournalingRule(string email)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<JournalingEmailRule, object>(EnviromentHelper.GetUri("Exchange/GetJournalingRule"), (object)email));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<JournalingEmailRule> GetJournalingRuleAsync(string email)
        {
            var response = await SendPostRequestAsync<JournalingEmailRule, object>(EnviromentHelper.GetUri("Exchange/GetJournalingRule"), (object)email);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Sends recipientEmail, journalingEmail and scope as named fields and returns the integer
        /// the service puts in response.Data. How the JournalingRuleScope value is encoded depends
        /// on the serializer behind SendPostRequestAsync.
        /// </summary>
        public int AddJournalingRule(string recipientEmail, string journalingEmail, JournalingRuleScope scope)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Exchange/AddJournalingRule"), new { recipientEmail, journalingEmail, scope }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Reached only on success, so the integer handed back always comes from a response
            // whose IsSuccess was true.
            return response.Data;

        }

        public async Task<int> AddJournalingRuleAsync(string recipientEmail, string journalingEmail, JournalingRuleScope scope)
        {
            var response = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Exchange/AddJournalingRule"), new { recipientEmail, journalingEmail, scope });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;

        }


        /// <summary>
        /// Removes by recipientEmail alone, the same address given as recipientEmail to
        /// AddJournalingRule. The journaling address and scope play no part in the request.
        /// </summary>
        public void RemoveJournalingRule(string recipientEmail)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/RemoveJournalingRule"), recipientEmail));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task RemoveJournalingRuleAsync(string recipientEmail)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/RemoveJournalingRule"), recipientEmail);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Sends the mailbox name as a bare body and returns the usage and limit data the service
        /// reports in response.Data.
        /// </summary>
        public ExchangeMailboxUsageLimitOnly GetExchangeMailboxUsageAndLimitOnly(string mailboxName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxUsageLimitOnly, object>(EnviromentHelper.GetUri("Exchange/GetExchangeMailboxUsageAndLimitOnly"), (object)mailboxName));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<ExchangeMailboxUsageLimitOnly> GetExchangeMailboxUsageAndLimitOnlyAsync(string mailboxName)
        {
            var response = await SendPostRequestAsync<ExchangeMailboxUsageLimitOnly, object>(EnviromentHelper.GetUri("Exchange/GetExchangeMailboxUsageAndLimitOnly"), (object)mailboxName);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Reads the template list with an empty body, using the same typed-array pattern as
        /// GetSendConnectors.
        /// </summary>
        public ExchangeRMSTemplate[] GetRMSTemplate()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeRMSTemplate[], object>(EnviromentHelper.GetUri("Exchange/GetRMSTemplate"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<ExchangeRMSTemplate[]> GetRMSTemplateAsync()
        {
            var response = await SendPostRequestAsync<ExchangeRMSTemplate[], object>(EnviromentHelper.GetUri("Exchange/GetRMSTemplate"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Reads the configuration list with an empty body and returns it as an array from
        /// response.Data.
        /// </summary>
        public ExchangeOMEConfiguration[] GetOMEConfiguration()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOMEConfiguration[], object>(EnviromentHelper.GetUri("Exchange/GetOMEConfiguration"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<ExchangeOMEConfiguration[]> GetOMEConfigurationAsync()
        {
            var response = await SendPostRequestAsync<ExchangeOMEConfiguration[], object>(EnviromentHelper.GetUri("Exchange/GetOMEConfiguration"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Same no-argument typed read as GetOMEConfiguration, aimed at
        /// Exchange/GetDataClassification.
        /// </summary>
        public ExchangeDataClassification[] GetDataClassification()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeDataClassification[], object>(EnviromentHelper.GetUri("Exchange/GetDataClassification"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<ExchangeDataClassification[]> GetDataClassificationAsync()
        {
            var response = await SendPostRequestAsync<ExchangeDataClassification[], object>(EnviromentHelper.GetUri("Exchange/GetDataClassification"), (object)new object());
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Has only a blocking form in this class. Callers on asynchronous paths keep a thread
        /// waiting until the POST to Exchange/GetOutboundConnector completes.
        /// </summary>
        public ExchangeOutboundConnector[] GetOutboundConnector()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOutboundConnector[], object>(EnviromentHelper.GetUri("Exchange/GetOutboundConnector"), (object)new object()));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
    }
}

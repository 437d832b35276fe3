using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using Helpers = TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Provides proxy methods for Microsoft Online Services operations (Exchange Online transport configuration,
    /// journaling rules, mailbox statistics and inbound connectors).
    /// </summary>
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Gets the Exchange Online transport configuration, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <returns>The current <see cref="ExchangeOnlineTransportConfig"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public ExchangeOnlineTransportConfig GetTransportConfig(
            ExchangeOnlineCredentials credentials
        )
        {
            // Blocks the calling thread until the POST completes by running the async request
            // through the shared sync-over-async helper. The blocking overloads all follow this
            // shape, so a caller that already holds an async context should prefer the Async twin
            // instead.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<ExchangeOnlineTransportConfig, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTransportConfig"),
                    credentials
                )
            );

            // A failed request is never returned to the caller as a null or default value; the
            // result's own exception is rethrown, so every caller sees a transport or server
            // failure as an exception rather than an empty configuration.
            if (result.IsSuccess is false)
                throw result.GetException();

            // Data is returned only after the success check, so the caller receives whatever the
            // server deserialized, which may still be null if the server sent an empty body on
            // success.
            return result.Data;
        }

        /// <summary>
        /// Gets the Exchange Online transport configuration, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <returns>Task with the current <see cref="ExchangeOnlineTransportConfig"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public async Task<ExchangeOnlineTransportConfig> GetTransportConfigAsync(
            ExchangeOnlineCredentials credentials
        )
        {
            // Same endpoint and payload as the blocking overload. Here the credentials object
            // itself is the whole request body, not wrapped in an anonymous object, so the server
            // reads it as the top-level JSON document.
            var result =
                await SendPostRequestAsync<ExchangeOnlineTransportConfig, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTransportConfig"),
                    credentials
                );

            // Mirrors the blocking overload: failure surfaces as the exception carried by the
            // result, raised when the task is awaited.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Sets the alternate journaling address on the transport configuration, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="account">Mailbox used as the alternate journaling target.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void SetAlternateJournalingAddress(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineAccount account
        )
        {
            // The non-generic send is used because this call returns no data; only the success
            // flag matters. The body is an anonymous object whose property names, credentials and
            // account, become the JSON field names the server binds to, so renaming either
            // parameter changes the wire format.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAlternateJournalingAddress"),
                    new { credentials, account }
                )
            );

            // Without this check a rejected address change would pass silently, since there is no
            // return value to inspect.
            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Sets the alternate journaling address on the transport configuration, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="account">Mailbox used as the alternate journaling target.</param>
        public async Task SetAlternateJournalingAddressAsync(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineAccount account
        )
        {
            // Property names of the anonymous body must stay credentials and account to match the
            // blocking overload and the server endpoint.
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAlternateJournalingAddress"),
                new { credentials, account }
            );

            // Raised on await; the task faults with the result's exception when the server reports
            // failure.
            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Lists all journaling rules, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <returns>Array of <see cref="ExchangeOnlineJournalingRule"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public ExchangeOnlineJournalingRule[] GetJournalingRules(
            ExchangeOnlineCredentials credentials
        )
        {
            // The credentials are sent bare as the body, so the server binds them directly rather
            // than under a credentials field. Changing this to a wrapped object would break the
            // endpoint's binding.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<ExchangeOnlineJournalingRule[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetJournalingRules"),
                    credentials
                )
            );

            // Failure is thrown rather than mapped to an empty array, so callers can tell "no
            // rules" from "request failed".
            if (result.IsSuccess is false)
                throw result.GetException();

            // An empty tenant yields whatever the server sends for no rules; this proxy does not
            // substitute an empty array for null.
            return result.Data;
        }

        /// <summary>
        /// Lists all journaling rules, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <returns>Task with an array of <see cref="ExchangeOnlineJournalingRule"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public async Task<ExchangeOnlineJournalingRule[]> GetJournalingRulesAsync(
            ExchangeOnlineCredentials credentials
        )
        {
            // Same bare credentials body as the blocking overload.
            var result =
                await SendPostRequestAsync<ExchangeOnlineJournalingRule[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetJournalingRules"),
                    credentials
                );

            // Faults the returned task with the result's exception on failure.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets a single journaling rule by its identity, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Rule identity.</param>
        /// <returns>The <see cref="ExchangeOnlineJournalingRule"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public ExchangeOnlineJournalingRule GetJournalingRule(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // The body wraps credentials and identity together; the identity string is passed
            // through unchanged, with no null or empty check here, so validation is left to the
            // server.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<ExchangeOnlineJournalingRule, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetJournalingRule"),
                    new { credentials, identity }
                )
            );

            // A missing rule arrives as whatever failure the server reports and is rethrown here.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets a single journaling rule by its identity, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Rule identity.</param>
        /// <returns>Task with the <see cref="ExchangeOnlineJournalingRule"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public async Task<ExchangeOnlineJournalingRule> GetJournalingRuleAsync(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Same wrapped body as the blocking overload; the field names credentials and identity
            // are part of the contract.
            var result =
                await SendPostRequestAsync<ExchangeOnlineJournalingRule, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetJournalingRule"),
                    new { credentials, identity }
                );

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Creates a journaling rule, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="rule">Rule payload.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void CreateJournalingRule(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineJournalingRule rule
        )
        {
            // The rule travels under the field name rule alongside credentials; the server returns
            // no data, so success is the only outcome checked.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateJournalingRule"),
                    new { credentials, rule }
                )
            );

            // A rejected create, for example a duplicate rule, is reported only through this
            // exception.
            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Creates a journaling rule, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="rule">Rule payload.</param>
        public async Task CreateJournalingRuleAsync(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineJournalingRule rule
        )
        {
            // Same body shape as the blocking create.
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateJournalingRule"),
                new { credentials, rule }
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Updates an existing journaling rule, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Rule identity to update.</param>
        /// <param name="rule">Properties to update.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void UpdateJournalingRule(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineJournalingRule rule
        )
        {
            // Identity selects the rule and rule carries the new properties; both are sent
            // separately, so the identity inside the rule payload is not what selects the target
            // here.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateJournalingRule"),
                    new { credentials, identity, rule }
                )
            );

            // Failure to update is thrown; there is no partial-success result to inspect.
            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Updates an existing journaling rule, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Rule identity to update.</param>
        /// <param name="rule">Properties to update.</param>
        public async Task UpdateJournalingRuleAsync(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineJournalingRule rule
        )
        {
            // Same three-field body as the blocking update.
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateJournalingRule"),
                new { credentials, identity, rule }
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Deletes a journaling rule, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Rule identity.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void RemoveJournalingRule(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Deletion sends only credentials and identity; nothing is returned on success.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveJournalingRule"),
                    new { credentials, identity }
                )
            );

            // A failed delete is thrown rather than ignored, so callers cannot assume a rule is
            // gone unless this returns normally.
            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Deletes a journaling rule, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Rule identity.</param>
        public async Task RemoveJournalingRuleAsync(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Same body as the blocking delete.
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveJournalingRule"),
                new { credentials, identity }
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Gets the mailbox statistics for a given mailbox, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Mailbox identity.</param>
        /// <returns>The <see cref="ExchangeOnlineMailboxStatistics"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public ExchangeOnlineMailboxStatistics GetMailboxStatistics(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Identity here names a mailbox, not a rule, but the body shape is the same
            // credentials-plus-identity object.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<ExchangeOnlineMailboxStatistics, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxStatistics"),
                    new { credentials, identity }
                )
            );

            // Failure is thrown instead of returning empty statistics.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets the mailbox statistics for a given mailbox, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Mailbox identity.</param>
        /// <returns>Task with the <see cref="ExchangeOnlineMailboxStatistics"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public async Task<ExchangeOnlineMailboxStatistics> GetMailboxStatisticsAsync(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Same body as the blocking statistics call.
            var result =
                await SendPostRequestAsync<ExchangeOnlineMailboxStatistics, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxStatistics"),
                    new { credentials, identity }
                );

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Lists all inbound connectors, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <returns>Array of <see cref="ExchangeOnlineInboundConnector"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public ExchangeOnlineInboundConnector[] GetInboundConnectorList(
            ExchangeOnlineCredentials credentials
        )
        {
            // Like the journaling rule list, the credentials are the whole body rather than a
            // named field.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<ExchangeOnlineInboundConnector[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetInboundConnectorList"),
                    credentials
                )
            );

            // Failure is thrown, keeping an empty connector list distinct from a failed request.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Lists all inbound connectors, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <returns>Task with an array of <see cref="ExchangeOnlineInboundConnector"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public async Task<ExchangeOnlineInboundConnector[]> GetInboundConnectorListAsync(
            ExchangeOnlineCredentials credentials
        )
        {
            // Same bare credentials body as the blocking overload.
            var result =
                await SendPostRequestAsync<ExchangeOnlineInboundConnector[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetInboundConnectorList"),
                    credentials
                );

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets a single inbound connector by its identity, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Connector identity.</param>
        /// <returns>The <see cref="ExchangeOnlineInboundConnector"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public ExchangeOnlineInboundConnector GetInboundConnector(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Identity names a connector; it is passed through unchanged with no local validation.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<ExchangeOnlineInboundConnector, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetInboundConnector"),
                    new { credentials, identity }
                )
            );

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets a single inbound connector by its identity, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Connector identity.</param>
        /// <returns>Task with the <see cref="ExchangeOnlineInboundConnector"/>.</returns>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public async Task<ExchangeOnlineInboundConnector> GetInboundConnectorAsync(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            var result =
                await SendPostRequestAsync<ExchangeOnlineInboundConnector, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetInboundConnector"),
                    new { credentials, identity }
                );

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Sets an inbound connector, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="connector">Connector payload.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void SetInboundConnector(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineInboundConnector connector
        )
        {
            // The full connector object is sent under the field name connector; the server decides
            // which properties it applies.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/SetInboundConnector"),
                    new { credentials, connector }
                )
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Sets an inbound connector, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="connector">Connector payload.</param>
        public async Task SetInboundConnectorAsync(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineInboundConnector connector
        )
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetInboundConnector"),
                new { credentials, connector }
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Updates the enhanced filtering settings of an inbound connector, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="connector">Connector identity and enhanced filtering properties to update.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void UpdateEnhancedFiltersInboundConnector(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineInboundConnector connector
        )
        {
            // Uses a separate endpoint from SetInboundConnector although the body has the same
            // shape, so the endpoint path, not the payload, selects the enhanced filtering update.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateEnhancedFiltersInboundConnector"),
                    new { credentials, connector }
                )
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Updates the enhanced filtering settings of an inbound connector, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="connector">Connector identity and enhanced filtering properties to update.</param>
        public async Task UpdateEnhancedFiltersInboundConnectorAsync(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineInboundConnector connector
        )
        {
            // Same endpoint and body as the blocking enhanced filtering update.
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateEnhancedFiltersInboundConnector"),
                new { credentials, connector }
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Enables or disables an inbound connector, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Connector identity.</param>
        /// <param name="enabled">True to enable, false to disable.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void SetEnabledInboundConnector(
            ExchangeOnlineCredentials credentials,
            string identity,
            bool enabled
        )
        {
            // The enabled flag is sent as a JSON boolean field next to identity; both true and
            // false go through the same endpoint.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/SetEnabledInboundConnector"),
                    new { credentials, identity, enabled }
                )
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Enables or disables an inbound connector, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Connector identity.</param>
        /// <param name="enabled">True to enable, false to disable.</param>
        public async Task SetEnabledInboundConnectorAsync(
            ExchangeOnlineCredentials credentials,
            string identity,
            bool enabled
        )
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetEnabledInboundConnector"),
                new { credentials, identity, enabled }
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Deletes an inbound connector, synchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Connector identity.</param>
        /// <exception cref="Exception">Thrown when the request fails.</exception>
        public void RemoveInboundConnector(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Removal sends only credentials and identity; success returns nothing, and failure is
            // rethrown below.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveInboundConnector"),
                    new { credentials, identity }
                )
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Deletes an inbound connector, asynchronously.
        /// </summary>
        /// <param name="credentials">Exchange Online credentials.</param>
        /// <param name="identity">Connector identity.</param>
        public async Task RemoveInboundConnectorAsync(
            ExchangeOnlineCredentials credentials,
            string identity
        )
        {
            // Same body as the blocking removal.
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveInboundConnector"),
                new { credentials, identity }
            );

            if (result.IsSuccess is false)
                throw result.GetException();
        }
    }
}

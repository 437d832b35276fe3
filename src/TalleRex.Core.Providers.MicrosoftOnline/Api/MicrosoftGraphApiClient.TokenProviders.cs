/*
 * Supplies two Kiota access-token providers for the Graph client. One gets app-only tokens from an
 * MSAL confidential client application. The other trades a stored refresh token for a delegated
 * access token through OAuth2Utils. Both send every token request through one shared retry helper,
 * which tries again when the exception chain holds a network, I/O, Win32 or cancellation error.
 * The partial class also holds a fixed list of group names and converters from Graph models to
 * local entities.
 */
using System.Net;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Authentication;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using Microsoft.Graph.Models;
using Microsoft.Graph;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using Newtonsoft.Json.Linq;
using System.Runtime.ConstrainedExecution;

using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities;
using System.Net.Http.Headers;
using Microsoft.Graph.Users.Item.Messages;
using System.Linq.Expressions;
using Microsoft.Identity.Client;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Microsoft.Graph.Devices;
using Microsoft.Graph.Models.Security;
using Microsoft.Graph.Users;
using System.Net.Http.Json;
using Microsoft.Graph.Models.ExternalConnectors;
using System.ComponentModel.Design;
using Microsoft.Graph.Models.TermStore;
using JsonSubTypes;
using static System.Net.WebRequestMethods;
using Polly;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        public class ApplicationClientTokenProvider : Microsoft.Kiota.Abstractions.Authentication.IAccessTokenProvider
        {
            /// <summary>
            /// Both fields are set once in the constructor and reused for every token request.
            /// </summary>
            private readonly IConfidentialClientApplication confidentialClientApplication;
            private readonly string[] scopes;

            public ApplicationClientTokenProvider(IConfidentialClientApplication confidentialClientApplication, string[] scopes)
            {
                this.confidentialClientApplication = confidentialClientApplication;
                this.scopes = scopes;
            }

            /// <inheritdoc/>
            public async Task<string> GetAuthorizationTokenAsync(
                Uri uri,
                Dictionary<string, object>? additionalAuthenticationContext = default,
                CancellationToken cancellationToken = default)
            {
                // The uri and additionalAuthenticationContext arguments are ignored, so every host
                // receives a token for the same fixed scopes.
                var result = await RetryTransientTokenAcquisitionAsync(
                    () => confidentialClientApplication
                        .AcquireTokenForClient(scopes)
                        .ExecuteAsync(),
                    cancellationToken);
                return result.AccessToken;
            }

            public Microsoft.Kiota.Abstractions.Authentication.AllowedHostsValidator AllowedHostsValidator { get; }
        }

        public class DelegatedClientTokenProvider : Microsoft.Kiota.Abstractions.Authentication.IAccessTokenProvider
        {
            private readonly string clientId;
            private readonly string clientSecret;
            private readonly string refreshToken;
            private readonly IHttpClientFactory httpClientFactory;
            private readonly string[] scopes;

            public DelegatedClientTokenProvider(string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory, string[] scopes)
            {
                this.clientId = clientId;
                this.clientSecret = clientSecret;
                this.refreshToken = refreshToken;
                this.httpClientFactory = httpClientFactory;
                this.scopes = scopes;
            }

            /// <inheritdoc/>
            public async Task<string> GetAuthorizationTokenAsync(
                Uri uri,
                Dictionary<string, object>? additionalAuthenticationContext = default,
                CancellationToken cancellationToken = default)
            {
                var result = await RetryTransientTokenAcquisitionAsync(
                    () => OAuth2Utils.GetAccessTokenByRefreshToken(scopes.First(), clientId, clientSecret, refreshToken, httpClientFactory),
                    cancellationToken);
                // The null-conditional means a missing or null access_token entry in the response
                // gives a null token instead of an exception.
                return result["access_token"]?.ToString();
            }

            public Microsoft.Kiota.Abstractions.Authentication.AllowedHostsValidator AllowedHostsValidator { get; }
        }
        /// <summary>
        /// A public, fixed list of six group display names. Its order and exact spelling are kept
        /// as written.
        /// </summary>
        public static readonly IReadOnlyList<string> CynedexHiddenGroupNames =
        [
            "CYNEDEX MFA Enforcement",
            "CYNEDEX Block Legacy Authentication Group",
            "CYNEDEX Low Risky Sign In - Re-Require MFA Group",
            "CYNEDEX Low Risky User - Require PW Change Group",
            "CYNEDEX Med/High Risky Sign In - Block Group",
            "CYNEDEX Med/High Risky User - Block Group"
        ];

        private static O365ServicePrincipal Convert(Microsoft.Graph.Models.ServicePrincipal servicePrincipal)
        {
            // A null service principal maps to null, so callers can pass lookup results straight
            // through.
            if (servicePrincipal == null)
            {
                return null;
            }
            // Only the Graph object id is carried over, as ObjectId.
            return new O365ServicePrincipal()
            {
                ObjectId = servicePrincipal.Id
            };
        }

        private static AadDevice Convert(Microsoft.Graph.Models.Device device)
        {
            // Only DisplayName and IsCompliant are copied. IsCompliant keeps Graph's nullable
            // value.
            return new AadDevice()
            {
                DisplayName = device.DisplayName,
                IsCompliant = device.IsCompliant,
            };
        }

        /// <summary>
        /// Runs the action at most three times. After a transient failure on attempt 1 it waits 2
        /// seconds, and after one on attempt 2 it waits 4 seconds. On attempt 3 the filter is
        /// false, so the exception reaches the caller. A non-transient error is never retried.
        /// </summary>
        private static async Task<T> RetryTransientTokenAcquisitionAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken)
        {
            const int maxAttempts = 3;

            for (var attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    return await action();
                }
                catch (Exception ex) when (attempt < maxAttempts && IsTransientTokenError(ex))
                {
                    // The cancellation token reaches only this delay, not the action itself.
                    // Cancelling during the wait throws instead of retrying.
                    await Task.Delay(TimeSpan.FromSeconds(2 * attempt), cancellationToken);
                }
            }

            return await action();
        }

        private static bool IsTransientTokenError(Exception ex)
        {
            // Walks the InnerException chain, so a transient cause wrapped in another exception
            // still counts. For example, an MSAL exception wrapping an HttpRequestException gets a
            // retry.
            for (var current = ex; current != null; current = current.InnerException)
            {
                // TaskCanceledException is included, so request timeouts surfaced as cancellations
                // are retried as well.
                if (current is HttpRequestException or System.IO.IOException or Win32Exception or TaskCanceledException)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

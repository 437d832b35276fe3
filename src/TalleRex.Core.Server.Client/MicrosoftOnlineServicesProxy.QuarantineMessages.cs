/*
 * Forwards Exchange Online content filter policy, quarantine, message trace, directory property
 * and MFA policy operations to a remote service by posting each call's arguments to a named
 * MicrosoftOnlineServices endpoint. Every method builds its target with EnviromentHelper.GetUri
 * from a fixed relative path and awaits SendPostRequestAsync. It checks IsSuccess on the returned
 * result, throws the exception that result.GetException produces when the call failed, and
 * otherwise hands back result.Data. Most operations come as a pair: the async method awaits the
 * request directly, while the blocking method wraps the same request in AsyncHelpers.RunSync so
 * that callers without async support get the same behaviour.
 */
using System;
using System.Data.Common;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using ExchangeOnlineServices = TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Fetches content filter policies for the given identity and returns the deserialized
        /// array as-is, so callers receive whatever the endpoint produced, including null or an
        /// empty array, without any filtering here.
        /// </summary>
        public async Task<ExchangeOnlineServices.ExchangeOnlineHostedContentFilterPolicy[]>
            GetHostedContentFilterPoliciesAsync(ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
                string identity)
        {
            // The anonymous object takes its member names from the variable names, so the payload
            // carries members called credentials and identity; renaming either parameter silently
            // renames the payload member as well.
            var result =
                await SendPostRequestAsync<ExchangeOnlineServices.ExchangeOnlineHostedContentFilterPolicy[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetHostedContentFilterPolicies"),
                    new
                    {
                        credentials,
                        identity
                    });


            // Data is only read after a successful result, so a failed call never yields a default
            // array to the caller; it surfaces as the exception built by GetException instead.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }


            return result.Data;
        }

        /// <summary>
        /// Blocking counterpart of CreateHostedContentFilterPolicyAsync: RunSync holds the calling
        /// thread until the POST finishes, then applies the same success check and returns the
        /// string from Data.
        /// </summary>
        public string CreateHostedContentFilterPolicy(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.ExchangeOnlineHostedContentFilterPolicy policy)
        {
            // The lambda awaits the generic overload typed to string, so result.Data is the string
            // the endpoint returned for the created policy.
            var result = AsyncHelpers.RunSync(async () => await
                SendPostRequestAsync<string, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateHostedContentFilterPolicy"),
                    new
                    {
                        credentials,
                        policy
                    }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Sends the whole policy object alongside the credentials to the create endpoint and
        /// returns the string from result.Data unchanged once the call reports success.
        /// </summary>
        public async Task<string> CreateHostedContentFilterPolicyAsync(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.ExchangeOnlineHostedContentFilterPolicy policy)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateHostedContentFilterPolicy"),
                new
                {
                    credentials,
                    policy
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }


        /// <summary>
        /// Uses the SendPostRequestAsync overload without type arguments, so no payload comes back;
        /// the only outcome the caller sees is either a normal return or an exception.
        /// </summary>
        public void UpdateHostedContentFilterPolicy(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.ExchangeOnlineHostedContentFilterPolicy policy)
        {
            // RunSync blocks until the update request completes, which keeps the success check
            // below running after the remote call rather than racing it.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateHostedContentFilterPolicy"),
                new
                {
                    credentials,
                    policy
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Async form of the policy update: it posts the same credentials-and-policy payload to the
        /// update endpoint and completes without a value once IsSuccess is true.
        /// </summary>
        public async Task UpdateHostedContentFilterPolicyAsync(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.ExchangeOnlineHostedContentFilterPolicy policy)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateHostedContentFilterPolicy"),
                new
                {
                    credentials,
                    policy
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Removal identifies the policy by its identity string rather than sending a policy
        /// object, so the payload holds only credentials and identity.
        /// </summary>
        public void RemoveHostedContentFilterPolicy(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
        {
            // Blocks on the removal request; a failed removal throws here rather than returning a
            // status flag.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveHostedContentFilterPolicy"),
                new
                {
                    credentials,
                    identity
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaits the removal POST and throws on failure, so a task that completes normally means
        /// the endpoint reported success.
        /// </summary>
        public async Task RemoveHostedContentFilterPolicyAsync(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveHostedContentFilterPolicy"),
                new
                {
                    credentials,
                    identity
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Posts the quarantine query as a member named request next to credentials and blocks
        /// until the array of quarantine messages is returned.
        /// </summary>
        public ExchangeOnlineServices.ExchangeOnlineQuarantineMessage[] GetQuarantineMessages(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.GetQuarantineMessagesRequest request)
        {
            // The generic arguments name the array type the response is deserialized into; object
            // is the declared type of the anonymous request body.
            var result = AsyncHelpers
                .RunSync(async () => await SendPostRequestAsync<ExchangeOnlineServices.ExchangeOnlineQuarantineMessage
                        [],
                    object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantineMessages"),
                    new
                    {
                        credentials,
                        request
                    }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Async twin of GetQuarantineMessages, using the same endpoint, payload shape and array
        /// result.
        /// </summary>
        public async Task<ExchangeOnlineServices.ExchangeOnlineQuarantineMessage[]> GetQuarantineMessagesAsync(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.GetQuarantineMessagesRequest request)
        {
            var result = await SendPostRequestAsync<
                    ExchangeOnlineServices.ExchangeOnlineQuarantineMessage[],
                    object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantineMessages"),
                new
                {
                    credentials,
                    request
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Runs a message trace query synchronously; the request type comes from the EmailTriage
        /// namespace, unlike GetQuarantineMessagesRequest.
        /// </summary>
        public ExchangeOnlineServices.EmailTriage.ExchangeOnlineMessageTrace[] GetMessageTrace(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.EmailTriage.GetMessageTraceRequest request)
        {
            // RunSync wraps the awaited POST so that this method can return the trace array
            // directly instead of a Task.
            var result = AsyncHelpers.RunSync(async () => await
                SendPostRequestAsync<ExchangeOnlineServices.EmailTriage.ExchangeOnlineMessageTrace[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMessageTrace"),
                    new
                    {
                        credentials,
                        request
                    }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Awaits the message trace endpoint with the same credentials-and-request payload as
        /// GetMessageTrace and returns the same array type.
        /// </summary>
        public async Task<ExchangeOnlineServices.EmailTriage.ExchangeOnlineMessageTrace[]> GetMessageTraceAsync(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.EmailTriage.GetMessageTraceRequest request)
        {
            var result = await
                SendPostRequestAsync<ExchangeOnlineServices.EmailTriage.ExchangeOnlineMessageTrace[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMessageTrace"),
                    new
                    {
                        credentials,
                        request
                    });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Fetches per-message trace details synchronously; the details come back as their own
        /// array type, separate from the summary trace entries.
        /// </summary>
        public ExchangeOnlineServices.EmailTriage.ExchangeOnlineMessageTraceDetail[] GetMessageTraceDetail(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.EmailTriage.GetMessageTraceDetailRequest request)
        {
            // The long generic type spans several lines, but it is the single type
            // ExchangeOnlineMessageTraceDetail[] that the response is read into.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineServices.
                    EmailTriage.
                    ExchangeOnlineMessageTraceDetail[],
                object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMessageTraceDetail"),
                new
                {
                    credentials,
                    request
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Async form of GetMessageTraceDetail; both post to the GetMessageTraceDetail endpoint and
        /// throw on an unsuccessful result.
        /// </summary>
        public async Task<ExchangeOnlineServices.EmailTriage.ExchangeOnlineMessageTraceDetail[]>
            GetMessageTraceDetailAsync(
                ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
                ExchangeOnlineServices.EmailTriage.GetMessageTraceDetailRequest request)
        {
            var result = await SendPostRequestAsync<
                    ExchangeOnlineServices.EmailTriage.ExchangeOnlineMessageTraceDetail[],
                    object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMessageTraceDetail"),
                new
                {
                    credentials,
                    request
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Returns the same ExchangeOnlineQuarantineMessage array type as GetQuarantineMessages,
        /// but takes a SearchQuarantineMessagesRequest and posts to the SearchQuarantineMessages
        /// endpoint, so the two queries are handled separately remotely.
        /// </summary>
        public ExchangeOnlineServices.ExchangeOnlineQuarantineMessage[] SearchQuarantineMessages(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.EmailTriage.SearchQuarantineMessagesRequest request)
        {
            // Blocks until the search completes; the unsuccessful case throws before Data is read.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExchangeOnlineServices.
                    ExchangeOnlineQuarantineMessage
                    [],
                object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SearchQuarantineMessages"),
                new
                {
                    credentials,
                    request
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Awaited version of the quarantine search with an identical payload and result type.
        /// </summary>
        public async Task<ExchangeOnlineServices.ExchangeOnlineQuarantineMessage[]> SearchQuarantineMessagesAsync(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            ExchangeOnlineServices.EmailTriage.SearchQuarantineMessagesRequest request)
        {
            var result = await SendPostRequestAsync<ExchangeOnlineServices.ExchangeOnlineQuarantineMessage[],
                    object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SearchQuarantineMessages"),
                new
                {
                    credentials,
                    request
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Identifies one quarantined message by identity together with a recipient address, and
        /// both go into the payload next to credentials under those exact member names.
        /// </summary>
        public string GetQuarantineMessageHeader(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            string recipientAddress)
        {
            // The header comes back as a single string in result.Data; this code does no parsing
            // of it.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantineMessageHeader"),
                new
                {
                    credentials,
                    identity,
                    recipientAddress
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Async form of the header lookup: same three payload members, same string result, same
        /// throw on failure.
        /// </summary>
        public async Task<string> GetQuarantineMessageHeaderAsync(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            string recipientAddress)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetQuarantineMessageHeader"),
                new
                {
                    credentials,
                    identity,
                    recipientAddress
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Requests a preview of a quarantined message using the same identity-and-recipient pair
        /// as the header lookup, but returns a structured preview object instead of a string.
        /// </summary>
        public ExchangeOnlineServices.EmailTriage.ExchangeOnlineQuarantineMessagePreview PreviewQuarantineMessage(
            ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            string recipientAddress)
        {
            // RunSync blocks on the preview POST so the preview object can be returned directly.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<
                    ExchangeOnlineServices.EmailTriage.ExchangeOnlineQuarantineMessagePreview,
                    object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/PreviewQuarantineMessage"),
                new
                {
                    credentials,
                    identity,
                    recipientAddress
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Awaited preview request; it mirrors PreviewQuarantineMessage in endpoint, payload and
        /// result type.
        /// </summary>
        public async Task<ExchangeOnlineServices.EmailTriage.ExchangeOnlineQuarantineMessagePreview>
            PreviewQuarantineMessageAsync(
                ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
                string identity,
                string recipientAddress)
        {
            var result = await SendPostRequestAsync<ExchangeOnlineServices.EmailTriage.
                    ExchangeOnlineQuarantineMessagePreview,
                object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/PreviewQuarantineMessage"),
                new
                {
                    credentials,
                    identity,
                    recipientAddress
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Works from OrganizationO365Settings instead of Exchange credentials and returns the bool
        /// from Data, so a false value from a successful call differs from a failed call, which
        /// throws.
        /// </summary>
        public bool UpdateDirectoriesProperties(
            OrganizationO365Settings settings,
            DirectoriesPropertiesUpdateModel updateModel)
        {
            // The payload members are named settings and updateModel after the parameters.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDirectoriesProperties"),
                new
                {
                    settings,
                    updateModel
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Async counterpart of UpdateDirectoriesProperties, returning the same bool once IsSuccess
        /// is true.
        /// </summary>
        public async Task<bool> UpdateDirectoriesPropertiesAsync(
            OrganizationO365Settings settings,
            DirectoriesPropertiesUpdateModel updateModel)
        {
            var result = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDirectoriesProperties"),
                new
                {
                    settings,
                    updateModel
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Reads the system-preferred MFA policy synchronously for the organization described by
        /// settings.
        /// </summary>
        public SystemPreferredMfaPolicy GetSystemPreferredMfaPolicy(
            OrganizationO365Settings settings)
        {
            // Here settings is passed as the request body itself rather than wrapped in an
            // anonymous object, so the payload has the settings' own members instead of a member
            // named settings.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<
                    SystemPreferredMfaPolicy,
                    object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSystemPreferredMfaPolicy"),
                settings));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Async read of the MFA policy; like the blocking version, it sends settings unwrapped as
        /// the body.
        /// </summary>
        public async Task<SystemPreferredMfaPolicy> GetSystemPreferredMfaPolicyAsync(
            OrganizationO365Settings settings)
        {
            var result = await SendPostRequestAsync<SystemPreferredMfaPolicy, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSystemPreferredMfaPolicy"),
                settings);

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }

            return result.Data;
        }

        /// <summary>
        /// Unlike the read, the update wraps settings and policy in an anonymous object, so the
        /// payload holds two members named settings and policy.
        /// </summary>
        public void UpdateSystemPreferredMfaPolicy(
            OrganizationO365Settings settings,
            SystemPreferredMfaPolicy policy)
        {
            // Uses the overload without a result type; the method returns nothing and signals
            // failure only by throwing.
            var result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSystemPreferredMfaPolicy"),
                new
                {
                    settings, policy
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaited MFA policy update with the same wrapped payload as the blocking version; normal
        /// completion means the endpoint reported success.
        /// </summary>
        public async Task UpdateSystemPreferredMfaPolicyAsync(
            OrganizationO365Settings settings,
            SystemPreferredMfaPolicy policy)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSystemPreferredMfaPolicy"),
                new
                {
                    settings, policy
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }
    }
}

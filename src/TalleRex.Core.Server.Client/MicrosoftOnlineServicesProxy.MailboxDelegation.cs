/*
 * Forwards organization settings, Azure AD/Intune queries and Exchange Online mailbox delegation
 * requests to remote endpoints under the "MicrosoftOnlineServices/" path through the inherited
 * SendPostRequestAsync. Each method builds its address with EnviromentHelper.GetUri, posts either
 * the given settings or credentials object or an anonymous object bundling its arguments, then
 * checks IsSuccess. On failure it throws the exception from GetException; otherwise it returns the
 * result's Data. Most operations come as a blocking method and an Async method that send the same
 * path and payload, and the blocking ones wrap the asynchronous request in AsyncHelpers.RunSync.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System.Collections.ObjectModel;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Has only an awaitable form; callers needing a blocking result must wait on the returned
        /// task themselves.
        /// </summary>
        public async Task<EnterpriseStateRoaming> GetEnterpriseStateRoamingModelAsync(OrganizationO365Settings settings)
        {
            // The settings object is the whole request body, with no wrapper, so the receiving
            // endpoint must accept OrganizationO365Settings at the top level.
            var res = await SendPostRequestAsync<EnterpriseStateRoaming, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnterpriseStateRoamingModel"), settings);

            // A failed response never returns partial Data; the caller either gets the
            // deserialized model or the exception produced by GetException.
            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Blocking twin of GetIntuneAndroidManagedStoreSettingsAsync, which sends the same path
        /// and payload.
        /// </summary>
        public IntuneAndroidManagedStoreSettings GetIntuneAndroidManagedStoreSettings(OrganizationO365Settings settings)
        {
            // RunSync takes a lambda that starts the request, so the request only begins inside
            // RunSync, and the awaited result, not the task, is what is checked below.
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneAndroidManagedStoreSettings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneAndroidManagedStoreSettings"), settings));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Keep this path string identical to the one in the blocking method above, or the two
        /// forms would reach different endpoints.
        /// </summary>
        public async Task<IntuneAndroidManagedStoreSettings> GetIntuneAndroidManagedStoreSettingsAsync(OrganizationO365Settings settings)
        {
            var res = await SendPostRequestAsync<IntuneAndroidManagedStoreSettings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneAndroidManagedStoreSettings"), settings);

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Sends the organization settings as the body and returns the certificate model produced
        /// from the response.
        /// </summary>
        public IntuneApplePushNotificationCertificate GetIntuneApplePushNotificationCertificate(OrganizationO365Settings settings)
        {
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneApplePushNotificationCertificate, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneApplePushNotificationCertificate"), settings));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Awaitable form of the certificate lookup; failures surface when the task is awaited
        /// rather than at call time.
        /// </summary>
        public async Task<IntuneApplePushNotificationCertificate> GetIntuneApplePushNotificationCertificateAsync(OrganizationO365Settings settings)
        {
            var res = await SendPostRequestAsync<IntuneApplePushNotificationCertificate, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneApplePushNotificationCertificate"), settings);

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Returns the password reset policy model for the organization described by the given
        /// settings.
        /// </summary>
        public PasswordResetPoliciesModel GetPasswordResetPoliciesModel(OrganizationO365Settings settings)
        {
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<PasswordResetPoliciesModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPasswordResetPoliciesModel"), settings));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        public async Task<PasswordResetPoliciesModel> GetPasswordResetPoliciesModelAsync(OrganizationO365Settings settings)
        {
            var res = await SendPostRequestAsync<PasswordResetPoliciesModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPasswordResetPoliciesModel"), settings);

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Reads delegation for a single mailbox; mailboxName is forwarded as given, with no local
        /// check for null or empty.
        /// </summary>
        public ExchangeOnlineMailboxDelegation GetMailboxDelegation(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // The anonymous object takes its property names from the variables, so the payload
            // carries "credentials" and "mailboxName"; renaming either parameter renames the
            // payload property the endpoint must read.
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineMailboxDelegation, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxDelegation"), new { credentials, mailboxName}));

            if (!res.IsSuccess)
            {
                throw res.GetException(); 
            }

            return res.Data;
        }

        /// <summary>
        /// Same request as GetMailboxDelegation, awaited instead of run synchronously.
        /// </summary>
        public async Task<ExchangeOnlineMailboxDelegation> GetMailboxDelegationAsync(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            var res = await SendPostRequestAsync<ExchangeOnlineMailboxDelegation, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxDelegation"), new { credentials, mailboxName });

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Unlike the single-mailbox call, this posts the credentials object itself as the body
        /// rather than wrapping it, so the endpoint receives the credential fields at the top
        /// level.
        /// </summary>
        public ExchangeOnlineMailboxDelegation GetMailboxesDelegation(ExchangeOnlineCredentials credentials)
        {
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineMailboxDelegation, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesDelegation"), credentials));

            if (!res.IsSuccess)
            {
                throw res.GetException(); 
            }

            return res.Data;
        }

        /// <summary>
        /// Awaitable form; the return type is one ExchangeOnlineMailboxDelegation, the same type
        /// the single-mailbox call returns.
        /// </summary>
        public async Task<ExchangeOnlineMailboxDelegation> GetMailboxesDelegationAsync(ExchangeOnlineCredentials credentials)
        {
            var res = await SendPostRequestAsync<ExchangeOnlineMailboxDelegation, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesDelegation"), credentials);

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// userPrincipalName defaults to null and is still sent as a property of the payload, so
        /// the endpoint, not this method, decides what a missing user means.
        /// </summary>
        public Collection<ExchangeOnlineMailboxFolderAccessItem> GetMailboxesContactsAccessUsers(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            // The response is deserialized straight into a Collection of folder access items; an
            // empty collection comes back as whatever Data holds, with no local null replacement.
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<Collection<ExchangeOnlineMailboxFolderAccessItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesContactsAccessUsers"), new { credentials, userPrincipalName }));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Awaitable form of the contacts access lookup with the same optional userPrincipalName.
        /// </summary>
        public async Task<Collection<ExchangeOnlineMailboxFolderAccessItem>> GetMailboxesContactsAccessUsersAsync(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = await SendPostRequestAsync<Collection<ExchangeOnlineMailboxFolderAccessItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesContactsAccessUsers"), new { credentials, userPrincipalName });

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Write operation that returns nothing; the only outcome visible to the caller is success
        /// or a thrown exception.
        /// </summary>
        public void SetMailboxDelegation(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxDelegationUpdate delegation)
        {
            // Uses the non-generic SendPostRequestAsync because no response data is read, only
            // IsSuccess.
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxDelegation"), new { credentials, mailboxName, delegation }));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }
        }

        /// <summary>
        /// Awaited form of the delegation update; the exception is thrown only after the response
        /// arrives.
        /// </summary>
        public async Task SetMailboxDelegationAsync(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxDelegationUpdate delegation)
        {
            var res = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxDelegation"), new { credentials, mailboxName, delegation });

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }
        }

        /// <summary>
        /// Calendar counterpart of the contacts lookup, sending the same payload shape to its own
        /// path.
        /// </summary>
        public Collection<ExchangeOnlineMailboxFolderAccessItem> GetMailboxesCalendarAccessUsers(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<Collection<ExchangeOnlineMailboxFolderAccessItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesCalendarAccessUsers"), new { credentials, userPrincipalName }));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Awaitable calendar access lookup; userPrincipalName is optional and sent even when null.
        /// </summary>
        public async Task<Collection<ExchangeOnlineMailboxFolderAccessItem>> GetMailboxesCalendarAccessUsersAsync(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = await SendPostRequestAsync<Collection<ExchangeOnlineMailboxFolderAccessItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesCalendarAccessUsers"), new { credentials, userPrincipalName });

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// The method name and the endpoint path use the same spelling, so renaming the method
        /// alone does not change which endpoint is called.
        /// </summary>
        public Collection<ExchangeOnlineMailboxSendOnBehalfItem> GetMailboxesSendOfBehalfUsers(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<Collection<ExchangeOnlineMailboxSendOnBehalfItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesSendOfBehalfUsers"), new { credentials, userPrincipalName }));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Awaitable form; returns send-on-behalf items for the mailboxes the endpoint selects from
        /// the given credentials and user.
        /// </summary>
        public async Task<Collection<ExchangeOnlineMailboxSendOnBehalfItem>> GetMailboxesSendOfBehalfUsersAsync(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = await SendPostRequestAsync<Collection<ExchangeOnlineMailboxSendOnBehalfItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesSendOfBehalfUsers"), new { credentials, userPrincipalName });

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Returns full access items, a different element type from the folder access lookups,
        /// though the request payload has the same shape.
        /// </summary>
        public Collection<ExchangeOnlineMailboxFullAccessItem> GetMailboxesFullAccessUsers(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<Collection<ExchangeOnlineMailboxFullAccessItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesFullAccessUsers"), new { credentials, userPrincipalName }));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Awaitable full access lookup sending the same path and payload as the blocking method
        /// above.
        /// </summary>
        public async Task<Collection<ExchangeOnlineMailboxFullAccessItem>> GetMailboxesFullAccessUsersAsync(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = await SendPostRequestAsync<Collection<ExchangeOnlineMailboxFullAccessItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesFullAccessUsers"), new { credentials, userPrincipalName });

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Returns send-as items; the path string matches the method name exactly and must match
        /// the endpoint's route.
        /// </summary>
        public Collection<ExchangeOnlineMailboxSendAsItem> GetMailboxesSensAsUsers(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = AsyncHelpers.RunSync(() => SendPostRequestAsync<Collection<ExchangeOnlineMailboxSendAsItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesSensAsUsers"), new { credentials, userPrincipalName }));

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

        /// <summary>
        /// Awaitable send-as lookup; as with every method here, Data is returned only when
        /// IsSuccess is true.
        /// </summary>
        public async Task<Collection<ExchangeOnlineMailboxSendAsItem>> GetMailboxesSensAsUsersAsync(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var res = await SendPostRequestAsync<Collection<ExchangeOnlineMailboxSendAsItem>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesSensAsUsers"), new { credentials, userPrincipalName });

            if (!res.IsSuccess)
            {
                throw res.GetException();
            }

            return res.Data;
        }

    }
}

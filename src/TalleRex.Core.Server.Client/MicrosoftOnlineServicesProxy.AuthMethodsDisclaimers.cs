/*
 * Forwards Entra authentication-method management and Exchange Online disclaimer management to a
 * remote service over HTTP POST. Each operation builds an anonymous object as the JSON body and
 * posts it to a path under MicrosoftOnlineServices/ resolved by EnviromentHelper.GetUri. It then
 * checks IsSuccess and either throws the exception from GetException or returns Data. Every
 * operation except phone creation comes as a pair: a blocking form that wraps the same request in
 * AsyncHelpers.RunSync, and an awaitable form. The shown methods keep no fields of their own, so
 * each call carries its own settings or credentials and calls can be made in any order.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {

        #region Auth Methods

        /// <summary>
        /// Posts the user, number and phone type to CreatePhoneAuthMethod and returns the created
        /// method. The second type argument of SendPostRequestAsync is object because the body is
        /// an anonymous type. This is the only operation here with no blocking twin, so callers
        /// that cannot await have no RunSync wrapper to use.
        /// </summary>
        public async Task<PhoneAuthMethod> CreatePhoneAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string phoneNumber, AuthPhoneType phoneType)
        {
            // The anonymous object's member names make up the request body. Renaming settings,
            // userPrincipalName, phoneNumber or phoneType changes what the service receives.
            var response = await this.SendPostRequestAsync<PhoneAuthMethod, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreatePhoneAuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    phoneNumber = phoneNumber,
                    phoneType = phoneType
                });

            // A failed response is turned into an exception rather than handed back, so callers of
            // this proxy never need to inspect IsSuccess themselves.
            if (!response.IsSuccess)
            {
                // GetException decides which exception is thrown from the response; this method
                // adds no context of its own.
                throw response.GetException();
            }

            // Data is returned as deserialized; nothing here checks it for null on success.
            return response.Data;
        }

        /// <summary>
        /// Blocking delete of one phone method, addressed by phoneMethodId rather than by number.
        /// It posts the same endpoint and body as DeletePhoneAuthMethodAsync, so a change to either
        /// the path or a key name has to be made in both versions.
        /// </summary>
        public void DeletePhoneAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            // RunSync blocks the calling thread until the POST completes and returns its result.
            // The lambda lets RunSync start the task itself. The non-generic SendPostRequestAsync
            // is used because no data is read back, only success or failure.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeletePhoneAuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    phoneMethodId = phoneMethodId
                }));

            // Without this check a failed delete would return normally and the caller would carry
            // on as if the method had been removed.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of DeletePhoneAuthMethod; on failure the exception from GetException
        /// faults the returned task instead of being thrown on the calling thread.
        /// </summary>
        public async Task DeletePhoneAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeletePhoneAuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    phoneMethodId = phoneMethodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Takes the same three values as the phone delete call; only the endpoint path differs, so
        /// what enabling does is decided entirely on the receiving side of the request.
        /// </summary>
        public void PhoneAuthMethodEnableSmsSignIn(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/PhoneAuthMethodEnableSmsSignIn"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    phoneMethodId = phoneMethodId
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of PhoneAuthMethodEnableSmsSignIn with the identical path and body.
        /// </summary>
        public async Task PhoneAuthMethodEnableSmsSignInAsync(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/PhoneAuthMethodEnableSmsSignIn"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    phoneMethodId = phoneMethodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Counterpart of the enable call, with the same body and the path
        /// PhoneAuthMethodDisableSmsSignIn. Enable followed by disable sends two independent
        /// requests; the proxy keeps no record of the current SMS state.
        /// </summary>
        public void PhoneAuthMethodDisableSmsSignIn(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/PhoneAuthMethodDisableSmsSignIn"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    phoneMethodId = phoneMethodId
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of PhoneAuthMethodDisableSmsSignIn with the identical path and body.
        /// </summary>
        public async Task PhoneAuthMethodDisableSmsSignInAsync(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/PhoneAuthMethodDisableSmsSignIn"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    phoneMethodId = phoneMethodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// lifeTimeMinutes, isUsableOnce and startDateTime are nullable and go into the body as
        /// given. No range check or default is applied here, so a null lifetime or start time is
        /// posted as it stands.
        /// </summary>
        public TemporaryAccessPassAuthMethod CreateTemporaryAccessPassAuthMethod(OrganizationO365Settings settings, string userPrincipalName, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
        {
            // Blocking wrapper around the same typed POST that
            // CreateTemporaryAccessPassAuthMethodAsync awaits. RunSync hands back the finished
            // response, so the IsSuccess check below always sees a completed result.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<TemporaryAccessPassAuthMethod, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTemporaryAccessPassAuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    lifeTimeMinutes = lifeTimeMinutes,
                    isUsableOnce = isUsableOnce,
                    startDateTime = startDateTime
                }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // Returns the created pass as deserialized from the response body.
            return response.Data;
        }

        /// <summary>
        /// startDateTime is a DateTimeOffset, so the offset travels with the value. For example,
        /// 09:00 at +02:00 and 07:00 at +00:00 name the same instant.
        /// </summary>
        public async Task<TemporaryAccessPassAuthMethod> CreateTemporaryAccessPassAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
        {
            var response = await this.SendPostRequestAsync<TemporaryAccessPassAuthMethod, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTemporaryAccessPassAuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    lifeTimeMinutes = lifeTimeMinutes,
                    isUsableOnce = isUsableOnce,
                    startDateTime = startDateTime
                });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The body key here is temporaryAccessPassMethodId, while the security key, authenticator,
        /// OATH and Windows Hello deletes below use methodId. Key names therefore differ per
        /// endpoint and cannot be unified without changing what each endpoint receives.
        /// </summary>
        public void DeleteTemporaryAccessPassAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string temporaryAccessPassMethodId)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteTemporaryAccessPassAuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    temporaryAccessPassMethodId = temporaryAccessPassMethodId
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of DeleteTemporaryAccessPassAuthMethod, with the same key name
        /// temporaryAccessPassMethodId.
        /// </summary>
        public async Task DeleteTemporaryAccessPassAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string temporaryAccessPassMethodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteTemporaryAccessPassAuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    temporaryAccessPassMethodId = temporaryAccessPassMethodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// The delete calls for security keys, authenticator apps, software OATH tokens and Windows
        /// Hello all share this pattern. settings, userPrincipalName and methodId are posted
        /// to an endpoint named after the method type.
        /// </summary>
        public void DeleteFido2AuthMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            // Only the path segment separates this call from the three delete calls that follow.
            // Adding another method type by copying one means changing the path in both the
            // blocking and the awaitable version.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteFido2AuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of DeleteFido2AuthMethod; the path string is repeated rather than shared,
        /// so the two must be kept equal by hand.
        /// </summary>
        public async Task DeleteFido2AuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteFido2AuthMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Same body as the other methodId deletes, posted to DeleteMicrosoftAuthenticatorMethod.
        /// </summary>
        public void DeleteMicrosoftAuthenticatorMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteMicrosoftAuthenticatorMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of DeleteMicrosoftAuthenticatorMethod.
        /// </summary>
        public async Task DeleteMicrosoftAuthenticatorMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteMicrosoftAuthenticatorMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Same body as the other methodId deletes, posted to DeleteSoftwareOathMethod.
        /// </summary>
        public void DeleteSoftwareOathMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSoftwareOathMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of DeleteSoftwareOathMethod.
        /// </summary>
        public async Task DeleteSoftwareOathMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSoftwareOathMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Same body as the other methodId deletes, posted to DeleteWindowsHelloForBusinessMethod.
        /// </summary>
        public void DeleteWindowsHelloForBusinessMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsHelloForBusinessMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of DeleteWindowsHelloForBusinessMethod.
        /// </summary>
        public async Task DeleteWindowsHelloForBusinessMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsHelloForBusinessMethod"),
                new
                {
                    settings = settings,
                    userPrincipalName = userPrincipalName,
                    methodId = methodId
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        #endregion


        #region ExchangeDisclaimer

        /// <summary>
        /// The disclaimer calls authenticate with ExchangeOnlineCredentials sent under credentials.
        /// The auth method calls send OrganizationO365Settings under settings instead.
        /// </summary>
        public void RemoveDisclaimer(ExchangeOnlineCredentials credentials, string identity, string name)
        {
            // Both identity and name are posted. The proxy neither picks one of them nor checks
            // that either is set, so a call with one of them null still sends the request.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDisclaimer"),
                new
                {
                    credentials = credentials,
                    identity = identity,
                    name = name
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of RemoveDisclaimer with the same three keys.
        /// </summary>
        public async Task RemoveDisclaimerAsync(ExchangeOnlineCredentials credentials, string identity, string name)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDisclaimer"),
                new
                {
                    credentials = credentials,
                    identity = identity,
                    name = name
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// memberEmail comes before disclaimerName here, while SyncDisclaimerMembers takes
        /// disclaimerName first. Both are strings, so swapped positional arguments compile and send
        /// the values under the wrong keys.
        /// </summary>
        public void RemoveDisclaimerMember(ExchangeOnlineCredentials credentials, string memberEmail, string disclaimerName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDisclaimerMember"),
                new
                {
                    credentials = credentials,
                    memberEmail = memberEmail,
                    disclaimerName = disclaimerName
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of RemoveDisclaimerMember, with the same argument order.
        /// </summary>
        public async Task RemoveDisclaimerMemberAsync(ExchangeOnlineCredentials credentials, string memberEmail, string disclaimerName)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDisclaimerMember"),
                new
                {
                    credentials = credentials,
                    memberEmail = memberEmail,
                    disclaimerName = disclaimerName
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Mirror of RemoveDisclaimerMember with the same keys and argument order, posted to
        /// AddDisclaimerMember. Each call changes one member, so adding three addresses this way
        /// takes three requests.
        /// </summary>
        public void AddDisclaimerMember(ExchangeOnlineCredentials credentials, string memberEmail, string disclaimerName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddDisclaimerMember"),
                new
                {
                    credentials = credentials,
                    memberEmail = memberEmail,
                    disclaimerName = disclaimerName
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of AddDisclaimerMember.
        /// </summary>
        public async Task AddDisclaimerMemberAsync(ExchangeOnlineCredentials credentials, string memberEmail, string disclaimerName)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddDisclaimerMember"),
                new
                {
                    credentials = credentials,
                    memberEmail = memberEmail,
                    disclaimerName = disclaimerName
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Sends the whole memberEmails array in one request, so N addresses cost one call here
        /// instead of N calls to AddDisclaimerMember. The array is posted as given, with no check
        /// for null, empty or duplicate entries, and the string array returned is whatever the
        /// response carries.
        /// </summary>
        public string[] SyncDisclaimerMembers(ExchangeOnlineCredentials credentials, string disclaimerName, string[] memberEmails)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncDisclaimerMembers"),
                new
                {
                    credentials = credentials,
                    disclaimerName = disclaimerName,
                    memberEmails = memberEmails
                }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // Returns the deserialized string array from the response.
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of SyncDisclaimerMembers; it returns the same string array once the task
        /// completes.
        /// </summary>
        public async Task<string[]> SyncDisclaimerMembersAsync(ExchangeOnlineCredentials credentials, string disclaimerName, string[] memberEmails)
        {
            var response = await this.SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncDisclaimerMembers"),
                new
                {
                    credentials = credentials,
                    disclaimerName = disclaimerName,
                    memberEmails = memberEmails
                });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The whole ExchangeDisclaimer object goes under the key disclaimer. Create and Update
        /// post identical bodies and differ only in path, so the path is what tells the service
        /// which action is meant.
        /// </summary>
        public void CreateDisclaimer(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDisclaimer"),
                new
                {
                    credentials = credentials,
                    disclaimer = disclaimer
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of CreateDisclaimer.
        /// </summary>
        public async Task CreateDisclaimerAsync(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDisclaimer"),
                new
                {
                    credentials = credentials,
                    disclaimer = disclaimer
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Same body as CreateDisclaimer, posted to UpdateDisclaimer; the credentials and
        /// disclaimer are serialized as passed, with no field left out here.
        /// </summary>
        public void UpdateDisclaimer(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDisclaimer"),
                new
                {
                    credentials = credentials,
                    disclaimer = disclaimer
                }));

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of UpdateDisclaimer.
        /// </summary>
        public async Task UpdateDisclaimerAsync(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDisclaimer"),
                new
                {
                    credentials = credentials,
                    disclaimer = disclaimer
                });

            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        #endregion
    }
}

/*
 * Exposes mailbox operations of an online mail service as client calls, each of which posts its
 * arguments to a server endpoint under MicrosoftOnlineServices/ and turns the response into a
 * return value or an exception. Every operation comes as a blocking method and an async method
 * that share the same endpoint path and body shape, so the two must be changed together. Reads use
 * the SendPostRequestAsync overload with two type arguments and hand back result.Data. Writes use
 * the overload without a response type and return nothing. None of these methods reads or writes
 * fields of the proxy, so they need no particular call order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System;
using System.Threading.Tasks;
namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy: ServiceProxy
    {
        /// <summary>
        /// Builds the URI from the relative path and posts an anonymous object whose member names
        /// come from the parameter names. The response comes back through AsyncHelpers.RunSync
        /// instead of await, so the caller's thread waits until the response object is returned.
        /// Renaming credentials or mailboxName here changes the body members the request carries.
        /// </summary>
        public ExchangeOnlineMailboxContactInformation GetMailBoxContactInformation(ExchangeOnlineCredentials credentials, String mailboxName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineMailboxContactInformation, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailBoxContactInformation"), new { credentials, mailboxName }));
            // A failed response never returns partial data: the exception built by GetException is
            // thrown instead, and Data is read only after IsSuccess is true.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Sends the same request as GetMailBoxContactInformation but awaits it. Because the method
        /// is async, the exception thrown on failure is stored in the returned task and surfaces
        /// when the caller awaits it, not at the call itself.
        /// </summary>
        public async Task<ExchangeOnlineMailboxContactInformation> GetMailBoxContactInformationAsync(ExchangeOnlineCredentials credentials, String mailboxName)
        {
            var result= await this.SendPostRequestAsync<ExchangeOnlineMailboxContactInformation, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailBoxContactInformation"), new { credentials, mailboxName });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }
        /// <summary>
        /// Takes the same contact-information type that GetMailBoxContactInformation returns, so a
        /// read value can be edited and sent back. The non-generic SendPostRequestAsync overload is
        /// used because only IsSuccess is read, never response data.
        /// </summary>
        public void SetMailBoxContactInformation(ExchangeOnlineCredentials credentials, String mailboxName, ExchangeOnlineMailboxContactInformation contactInformation)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxContactInformation"), new { credentials, mailboxName, contactInformation }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaited counterpart of SetMailBoxContactInformation; the body members credentials,
        /// mailboxName and contactInformation must stay identical between the two.
        /// </summary>
        public async Task SetMailBoxContactInformationAsync(ExchangeOnlineCredentials credentials, String mailboxName, ExchangeOnlineMailboxContactInformation contactInformation)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxContactInformation"), new { credentials, mailboxName, contactInformation });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }



        /// <summary>
        /// Posts the attributes object under the member name attributes alongside credentials and
        /// mailboxName. Success is judged only by IsSuccess, and nothing from the response is
        /// returned.
        /// </summary>
        public void SetMailBoxCustomAttributes(ExchangeOnlineCredentials credentials,String mailboxName, ExchangeOnlineMailBoxCustomAttributes attributes)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxCustomAttributes"), new { credentials, mailboxName, attributes }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaited form of SetMailBoxCustomAttributes with the same endpoint path and body members.
        /// </summary>
        public async Task SetMailBoxCustomAttributesAsync(ExchangeOnlineCredentials credentials, String mailboxName, ExchangeOnlineMailBoxCustomAttributes attributes)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxCustomAttributes"), new { credentials, mailboxName, attributes });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }
        /// <summary>
        /// Reads mail tips with ExchangeOnlineMailboxMailTips as the response type, so one object
        /// comes back, not an array.
        /// </summary>
        public ExchangeOnlineMailboxMailTips GetMailBoxMailTip(ExchangeOnlineCredentials credentials, String mailboxName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineMailboxMailTips, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailBoxMailTip"), new { credentials, mailboxName }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<ExchangeOnlineMailboxMailTips> GetMailBoxMailTipAsync(ExchangeOnlineCredentials credentials, String mailboxName)
        {
            var result = await this.SendPostRequestAsync<ExchangeOnlineMailboxMailTips, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailBoxMailTip"), new { credentials, mailboxName });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }
        /// <summary>
        /// The body member is named mailtip, with a lower-case t, after the parameter. Renaming the
        /// parameter to mailTip would change the member name in the request.
        /// </summary>
        public void SetMailBoxMailTip(ExchangeOnlineCredentials credentials, String mailboxName, ExchangeOnlineMailboxMailTips mailtip)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxMailTip"), new { credentials, mailboxName, mailtip }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        public async Task SetMailBoxMailTipAsync(ExchangeOnlineCredentials credentials, String mailboxName, ExchangeOnlineMailboxMailTips mailtip)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxMailTip"), new { credentials, mailboxName, mailtip });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }





        /// <summary>
        /// Unlike the other mailbox methods, identity and accountType come first and credentials
        /// last, and the body members follow that order. accountType is passed as a free string
        /// with no client-side check of its value.
        /// </summary>
        public void SetMailboxType(String identity, String accountType, ExchangeOnlineCredentials credentials)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxType"), new { identity, accountType, credentials }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        public async Task SetMailboxTypeAsync(String identity, String accountType, ExchangeOnlineCredentials credentials)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxType"), new { identity, accountType, credentials });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }


        /// <summary>
        /// All six arguments go out unchanged; enableForwarding, forwardToBoth,
        /// forwardingAccountName and forwardingSmtpAddress are not checked against each other here.
        /// For example, a call with enableForwarding false and both targets set still sends both
        /// targets.
        /// </summary>
        public void SetForwardingAddress(String accountName, Boolean enableForwarding, String forwardingAccountName, String forwardingSmtpAddress, Boolean forwardToBoth, ExchangeOnlineCredentials credentials)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetForwardingAddress"), new { accountName, enableForwarding, forwardingAccountName, forwardingSmtpAddress, forwardToBoth, credentials }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        public async Task SetForwardingAddressAsync(String accountName, Boolean enableForwarding, String forwardingAccountName, String forwardingSmtpAddress, Boolean forwardToBoth, ExchangeOnlineCredentials credentials)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetForwardingAddress"), new { accountName, enableForwarding, forwardingAccountName, forwardingSmtpAddress, forwardToBoth, credentials });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }


        /// <summary>
        /// Returns an array of addresses for one mailbox. The request uses the member name
        /// identity, not mailboxName as in the contact and mail-tip calls.
        /// </summary>
        public ExchangeOnlineEmailAddress[] GetMailboxEmailAddress(ExchangeOnlineCredentials credentials, String identity)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineEmailAddress[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxEmailAddress"), new { credentials, identity }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<ExchangeOnlineEmailAddress[]> GetMailboxEmailAddressAsync(ExchangeOnlineCredentials credentials, String identity)
        {
            var result = await this.SendPostRequestAsync<ExchangeOnlineEmailAddress[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxEmailAddress"), new { credentials, identity });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Sends all identities in one request and gets back one flat array rather than one array
        /// per identity, so the return type alone does not pair an address with its identity. An
        /// empty or null identities array is posted as given.
        /// </summary>
        public ExchangeOnlineEmailAddress[] GetMailboxesEmailAddress(ExchangeOnlineCredentials credentials, String[] identities)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineEmailAddress[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesEmailAddress"), new { credentials, identities }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Awaited form of GetMailboxesEmailAddress; it uses the same endpoint and the same two
        /// body members, credentials and identities.
        /// </summary>
        public async Task<ExchangeOnlineEmailAddress[]> GetMailboxesEmailAddressAsync(ExchangeOnlineCredentials credentials, String[] identities)
        {
            var result = await this.SendPostRequestAsync<ExchangeOnlineEmailAddress[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxesEmailAddress"), new {credentials, identities});
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Posts the whole addresses array in one request. AddMailBoxAddress, by contrast, sends a
        /// single address string with its recipient type.
        /// </summary>
        public void SetMailBoxAddresses(ExchangeOnlineCredentials credentials, String identity, ExchangeOnlineEmailAddress[] addresses)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxAddresses"), new { credentials, identity, addresses }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        public async Task SetMailBoxAddressesAsync(ExchangeOnlineCredentials credentials, String identity, ExchangeOnlineEmailAddress[] addresses)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailBoxAddresses"), new {  credentials, identity, addresses });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }


        /// <summary>
        /// recipientType goes in the body as an ExchangeOnlineRecipientType value next to the plain
        /// address string, under the member names address and recipientType.
        /// </summary>
        public void AddMailBoxAddress(ExchangeOnlineCredentials credentials, String identity, String address, ExchangeOnlineRecipientType recipientType)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMailBoxAddress"), new { credentials, identity, address, recipientType }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        public async Task AddMailBoxAddressAsync(ExchangeOnlineCredentials credentials, String identity, String address, ExchangeOnlineRecipientType recipientType)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMailBoxAddress"), new {credentials,identity,address,recipientType });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Returns an ExchangeOnlineMailboxOrganization, while SetMailboxOrganization takes a
        /// separate ExchangeOnlineMailboxOrganizationUpdate type. A read result therefore cannot be
        /// passed straight back and must be copied into an update object.
        /// </summary>
        public ExchangeOnlineMailboxOrganization GetMailboxOrganization(ExchangeOnlineCredentials credentials, String mailboxName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineMailboxOrganization, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxOrganization"), new { credentials, mailboxName }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<ExchangeOnlineMailboxOrganization> GetMailboxOrganizationAsync(ExchangeOnlineCredentials credentials, String mailboxName)
        {
            var result = await this.SendPostRequestAsync<ExchangeOnlineMailboxOrganization, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxOrganization"), new {credentials,mailboxName });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }
        /// <summary>
        /// The body member organization holds the update object; as with the other writes, only
        /// IsSuccess is checked.
        /// </summary>
        public void SetMailboxOrganization(ExchangeOnlineCredentials credentials, String mailboxName, ExchangeOnlineMailboxOrganizationUpdate organization)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxOrganization"), new { credentials, mailboxName, organization }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaited form of SetMailboxOrganization; a failure surfaces as the exception from
        /// GetException when the returned task is awaited.
        /// </summary>
        public async Task SetMailboxOrganizationAsync(ExchangeOnlineCredentials credentials, String mailboxName, ExchangeOnlineMailboxOrganizationUpdate organization)
        {
            var result = await this.SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxOrganization"), new { credentials, mailboxName, organization });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }
    }
}

/*
 * Forwards Exchange Online mailbox, distribution group, account and mail contact operations to a
 * remote server as HTTP POST requests. Every method builds its endpoint URI from
 * "MicrosoftOnlineServices/" plus an operation name through EnviromentHelper.GetUri. It sends an
 * anonymous object holding the credentials and the call's own arguments through
 * SendPostRequestAsync, then turns a failed response into the exception from
 * response.GetException(). Getters hand back response.Data and setters return nothing once the
 * response reports success. Synchronous variants run the same send through AsyncHelpers.RunSync
 * and apply the identical check, so a sync method and its async twin use the same endpoint and
 * payload.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Helpers;

using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Reads the out-of-office settings for the mailbox named by identity. The first type
        /// argument of SendPostRequestAsync fixes the type of response.Data, which is returned
        /// unchanged.
        /// </summary>
        public async Task<ExchangeOnlineOutOfOffice> GetMailboxOofSettingsAsync(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            // The anonymous object's property names come from the variable names, here credentials
            // and identity. Renaming a parameter therefore changes the name the payload carries,
            // and the server endpoint has to match it.
            var response = await SendPostRequestAsync<ExchangeOnlineOutOfOffice, object>(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetMailboxOofSettings"),
                new
                {
                    credentials,
                    identity
                });

            // A failed response never reaches the caller as a value. GetException supplies what is
            // thrown, so callers see failure only as an exception and need no IsSuccess check of
            // their own.
            if (!response.IsSuccess)
                throw response.GetException();

            // This line is reached only after the success check, so Data is read only from a
            // response that reported success.
            return response.Data;
        }

        /// <summary>
        /// Synchronous counterpart of SetMailboxOofSettingsAsync, posting the same three values to
        /// the same endpoint. The call does not return until RunSync hands back the response.
        /// </summary>
        public void SetMailboxOofSettings(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineOutOfOffice settings)
        {
            // The lambda returns the un-awaited task from SendPostRequestAsync, and RunSync gives
            // back its result. That makes response the same kind of value the async overload gets
            // from await, so the check below is written identically.
            var response = AsyncHelpers.RunSync(() =>
            {
                // The non-generic SendPostRequestAsync is used because a set operation reads no
                // data back; only the success flag and the exception are used.
                return SendPostRequestAsync(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetMailboxOofSettings"),
                    new
                    {
                        credentials,
                        identity,
                        settings
                    });
            });

            // Without this check a rejected update would pass silently, because the method has no
            // return value to signal failure.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async setter; settings travels as a third payload property next to credentials and
        /// identity, and completion of the task is the only result.
        /// </summary>
        public async Task SetMailboxOofSettingsAsync(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineOutOfOffice settings)
        {
            var response = await SendPostRequestAsync(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetMailboxOofSettings"),
                new
                {
                    credentials,
                    identity,
                    settings
                });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Synchronous read of a distribution group's mail flow settings. On success it returns
        /// response.Data, typed by the first type argument at the send.
        /// </summary>
        public ExchangeOnlineDistributionGroupMailFlow GetDistributionGroupMailFlow(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            // The same RunSync wrapping as the other synchronous methods, so this call holds the
            // calling thread until the response is available.
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync<ExchangeOnlineDistributionGroupMailFlow, object>(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetDistributionGroupMailFlow"),
                    new
                    {
                        credentials,
                        identity
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting version of GetDistributionGroupMailFlow. Both use the same endpoint and
        /// payload, so a change to the server contract has to be made in both.
        /// </summary>
        public async Task<ExchangeOnlineDistributionGroupMailFlow> GetDistributionGroupMailFlowAsync(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineDistributionGroupMailFlow, object>(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetDistributionGroupMailFlow"),
                new
                {
                    credentials,
                    identity
                });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Sends a mail flow object for the group named by identity. Its payload property is named
        /// mailFlow after the parameter, while the out-of-office setter uses settings, so each
        /// endpoint expects its own property name.
        /// </summary>
        public void SetDistributionGroupMailFlow(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineDistributionGroupMailFlow mailFlow)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetDistributionGroupMailFlow"),
                    new
                    {
                        credentials,
                        identity,
                        mailFlow
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async form of SetDistributionGroupMailFlow with the same endpoint and the same mailFlow
        /// property name.
        /// </summary>
        public async Task SetDistributionGroupMailFlowAsync(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineDistributionGroupMailFlow mailFlow)
        {
            var response = await SendPostRequestAsync(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetDistributionGroupMailFlow"),
                new
                {
                    credentials,
                    identity,
                    mailFlow
                });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /*** Account Functions ***/
        public ExchangeOnlineAccount GetAccount(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            // Fetches the account for identity through the GetAccount endpoint and returns it as
            // ExchangeOnlineAccount after the usual success check.
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync<ExchangeOnlineAccount, object>(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetAccount"),
                    new
                    {
                        credentials,
                        identity
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting variant of GetAccount, identical in endpoint, payload and failure handling.
        /// </summary>
        public async Task<ExchangeOnlineAccount> GetAccountAsync(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineAccount, object>(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetAccount"),
                new
                {
                    credentials,
                    identity
                });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /*** Contact Functions ***/
        #region Contact Functions

        public bool ContactExistWithEmail(
            ExchangeOnlineCredentials credentials,
            string email)
        {
            // Asks the server whether a contact with the given address exists, sending it under
            // the name email rather than identity. A false result comes only from a successful
            // response, because a failed request throws instead of reading as "no such contact".
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync<bool, object>(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/ContactExistWithEmail"),
                    new
                    {
                        credentials,
                        email
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Async form of ContactExistWithEmail, so the same distinction applies: false means the
        /// server answered no, and errors surface as exceptions.
        /// </summary>
        public async Task<bool> ContactExistWithEmailAsync(
            ExchangeOnlineCredentials credentials,
            string email)
        {
            var response = await SendPostRequestAsync<bool, object>(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/ContactExistWithEmail"),
                new
                {
                    credentials,
                    email
                });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Fetches contact table rows. The filter is a long that is passed through unchanged as the
        /// payload's filter property; this code does not interpret it.
        /// </summary>
        public ExchangeOnlineContactsTableItem[] GetMailContacts(
            ExchangeOnlineCredentials credentials,
            long filter)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync<ExchangeOnlineContactsTableItem[], object>(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetMailContacts"),
                    new
                    {
                        credentials,
                        filter
                    });
            });

            // The array in Data is returned as is, with no copying or filtering on this side.
            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting variant of GetMailContacts with the same filter handling.
        /// </summary>
        public async Task<ExchangeOnlineContactsTableItem[]> GetMailContactsAsync(
            ExchangeOnlineCredentials credentials,
            long filter)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineContactsTableItem[], object>(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetMailContacts"),
                new
                {
                    credentials,
                    filter
                });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Removes the contact named by identity. No data is read back, so success is known only
        /// from IsSuccess.
        /// </summary>
        public void RemoveContact(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveContact"),
                    new
                    {
                        credentials,
                        identity
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async form of RemoveContact, posting the same credentials and identity pair.
        /// </summary>
        public async Task RemoveContactAsync(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = await SendPostRequestAsync(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/RemoveContact"),
                new
                {
                    credentials,
                    identity
                });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Creates a contact from an ExchangeOnlineCreateContact. Unlike most calls here it takes
        /// no identity; the whole object is sent under the property name newContact.
        /// </summary>
        public void CreateContact(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineCreateContact newContact)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/CreateContact"),
                    new
                    {
                        credentials,
                        newContact
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaiting variant of CreateContact; a failed creation is reported only through the thrown
        /// exception.
        /// </summary>
        public async Task CreateContactAsync(
            ExchangeOnlineCredentials credentials,
            ExchangeOnlineCreateContact newContact)
        {
            var response = await SendPostRequestAsync(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/CreateContact"),
                new
                {
                    credentials,
                    newContact
                });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Reads one contact by identity and returns it as ExchangeOnlineContact.
        /// </summary>
        public ExchangeOnlineContact GetContact(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync<ExchangeOnlineContact, object>(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetContact"),
                    new
                    {
                        credentials,
                        identity
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Async form of GetContact, with the same endpoint and payload.
        /// </summary>
        public async Task<ExchangeOnlineContact> GetContactAsync(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineContact, object>(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetContact"),
                new
                {
                    credentials,
                    identity
                });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Posts identity and the contact object together as separate payload properties, identity
        /// and contact, to the SetContact endpoint.
        /// </summary>
        public void SetContact(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineContact contact)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetContact"),
                    new
                    {
                        credentials,
                        identity,
                        contact
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaiting variant of SetContact with the same three-property payload.
        /// </summary>
        public async Task SetContactAsync(
            ExchangeOnlineCredentials credentials,
            string identity,
            ExchangeOnlineContact contact)
        {
            var response = await SendPostRequestAsync(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetContact"),
                new
                {
                    credentials,
                    identity,
                    contact
                });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Sets a mailbox's message-copy flag for send-as. The bool goes out under the name
        /// messageCopyForSentAsEnabled, taken from the parameter.
        /// </summary>
        public void SetMailboxMessageCopyForSentAsEnabled(
            ExchangeOnlineCredentials credentials,
            string identity,
            bool messageCopyForSentAsEnabled)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetMailboxMessageCopyForSentAsEnabled"),
                    new
                    {
                        credentials,
                        identity,
                        messageCopyForSentAsEnabled
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async form of SetMailboxMessageCopyForSentAsEnabled, with the same endpoint and property
        /// name.
        /// </summary>
        public async Task SetMailboxMessageCopyForSentAsEnabledAsync(
            ExchangeOnlineCredentials credentials,
            string identity,
            bool messageCopyForSentAsEnabled)
        {
            var response = await SendPostRequestAsync(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetMailboxMessageCopyForSentAsEnabled"),
                new
                {
                    credentials,
                    identity,
                    messageCopyForSentAsEnabled
                });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Same shape as the send-as setter but targets its own endpoint. The flag is sent under
        /// the name messageCopyForSendOnBehalfEnabled.
        /// </summary>
        public void SetMailboxMessageCopyForSendOnBehalfEnabled(
            ExchangeOnlineCredentials credentials,
            string identity,
            bool messageCopyForSendOnBehalfEnabled)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetMailboxMessageCopyForSendOnBehalfEnabled"),
                    new
                    {
                        credentials,
                        identity,
                        messageCopyForSendOnBehalfEnabled
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaiting variant of SetMailboxMessageCopyForSendOnBehalfEnabled.
        /// </summary>
        public async Task SetMailboxMessageCopyForSendOnBehalfEnabledAsync(
            ExchangeOnlineCredentials credentials,
            string identity,
            bool messageCopyForSendOnBehalfEnabled)
        {
            var response = await SendPostRequestAsync(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/SetMailboxMessageCopyForSendOnBehalfEnabled"),
                new
                {
                    credentials,
                    identity,
                    messageCopyForSendOnBehalfEnabled
                });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Reads a contact's mail flow settings by identity and returns them as
        /// ExchangeOnlineContactMailFlow.
        /// </summary>
        public ExchangeOnlineContactMailFlow GetContactMailFlow(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = AsyncHelpers.RunSync(() =>
            {
                return SendPostRequestAsync<ExchangeOnlineContactMailFlow, object>(
                    base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetContactMailFlow"),
                    new
                    {
                        credentials,
                        identity
                    });
            });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Async form of GetContactMailFlow. Like every method here, it throws on failure and
        /// returns Data only after success.
        /// </summary>
        public async Task<ExchangeOnlineContactMailFlow> GetContactMailFlowAsync(
            ExchangeOnlineCredentials credentials,
            string identity)
        {
            var response = await SendPostRequestAsync<ExchangeOnlineContactMailFlow, object>(
                base.EnviromentHelper.GetUri($"MicrosoftOnlineServices/GetContactMailFlow"),
                new
                {
                    credentials,
                    identity
                });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }
        #endregion
    }
}

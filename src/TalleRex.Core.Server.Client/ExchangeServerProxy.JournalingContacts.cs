/*
 * Exposes Exchange operations as client calls: mailbox permissions and statistics, out-of-office
 * settings, the default public folder mailbox, send connectors, journaling rules and contacts.
 * Each one posts to an "ExchangeServer/<operation>" address built by EnviromentHelper.GetUri.
 * Every operation comes as a pair: an async method that awaits SendPostRequestAsync, and a
 * synchronous twin that runs the same request through AsyncHelpers.RunSync and uses the response
 * it hands back. Both check IsSuccess, throw the exception from GetException on failure and
 * otherwise return Data where there is a result. None of these methods touches a field directly,
 * so they can be called in any order, but each pair must keep the same address and body shape.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using HostedSolution = TalleRex.Providers.Base.HostedSolution;
using HostedJournaling = TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeServerProxy : Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Sends both identifiers in one anonymous object whose property names are taken from the
        /// parameter names, so renaming organizationId or accountName also renames the property the
        /// request body is built from; the async twin must be changed the same way.
        /// </summary>
        public HostedSolution.ExchangeMailbox GetMailboxPermissions(string organizationId, string accountName)
        {
            // RunSync hands back the finished response rather than a Task, which is why IsSuccess
            // can be read on the next step; the request itself only starts when RunSync invokes
            // the lambda.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxPermissions"), new
            {
                organizationId,
                accountName
            }));

            // A failed response becomes an exception rather than a default value, so the method
            // returns Data only from a successful call.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // Whatever Data holds on success, null included, goes straight to the caller with no
            // check or conversion here.
            return response.Data;
        }

        /// <summary>
        /// Same address and same two-property body as GetMailboxPermissions, but awaited, so the
        /// caller receives a Task instead of the value.
        /// </summary>
        public async Task<HostedSolution.ExchangeMailbox> GetMailboxPermissionsAsync(string organizationId, string accountName)
        {
            var response = await SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxPermissions"), new
            {
                organizationId,
                accountName
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Unlike the permissions call, the body is the accountName string itself, not an object
        /// with a named property; wrapping it in an anonymous object would change what the server
        /// receives.
        /// </summary>
        public HostedSolution.ExchangeMailboxStatistics GetMailboxStatistics(string accountName)
        {
            // The first type argument, ExchangeMailboxStatistics, matches the method's return type
            // and is the type Data is read back as.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxStatistics, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxStatistics"), accountName));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetMailboxStatistics; the address string and the bare-string body must
        /// stay identical to the synchronous version.
        /// </summary>
        public async Task<HostedSolution.ExchangeMailboxStatistics> GetMailboxStatisticsAsync(string accountName)
        {
            var response = await SendPostRequestAsync<ExchangeMailboxStatistics, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxStatistics"), accountName);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// All account names go out in a single request, and the whole array the server returns is
        /// passed back unchanged. A null or empty array is posted as given, with no check here.
        /// </summary>
        public HostedSolution.ExchangeMailboxStatistics[] GetMailboxesStatisticsForAccounts(string[] accountNames)
        {
            // The response type argument is an array here, so Data is an array and not a single
            // statistics object.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxStatistics[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxesStatisticsForAccounts"), accountNames));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetMailboxesStatisticsForAccounts, posting the same array to the same
        /// address.
        /// </summary>
        public async Task<HostedSolution.ExchangeMailboxStatistics[]> GetMailboxesStatisticsForAccountsAsync(string[] accountNames)
        {
            var response = await SendPostRequestAsync<ExchangeMailboxStatistics[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxesStatisticsForAccounts"), accountNames);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Reads the out-of-office settings for one account by posting the bare account name; the
        /// returned object is of the same type SetOOO accepts.
        /// </summary>
        public HostedSolution.ExchangeOOO GetOOO(string accountName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOOO, object>(EnviromentHelper.GetUri("ExchangeServer/GetOOO"), accountName));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetOOO with the same address and body.
        /// </summary>
        public async Task<HostedSolution.ExchangeOOO> GetOOOAsync(string accountName)
        {
            var response = await SendPostRequestAsync<ExchangeOOO, object>(EnviromentHelper.GetUri("ExchangeServer/GetOOO"), accountName);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Uses the non-generic SendPostRequestAsync because nothing is read back. Success is
        /// judged by IsSuccess alone, so a failure still surfaces as an exception even though the
        /// method returns void.
        /// </summary>
        public void SetOOO(string accountName, HostedSolution.ExchangeOOO exchangeOoo)
        {
            // The settings object is nested under the exchangeOoo property beside accountName, so
            // both travel in one body instead of the settings alone.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetOOO"), new
            {
                accountName,
                exchangeOoo
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of SetOOO; it completes without a value once IsSuccess has been checked.
        /// </summary>
        public async Task SetOOOAsync(string accountName, HostedSolution.ExchangeOOO exchangeOoo)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetOOO"), new
            {
                accountName,
                exchangeOoo
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Posts the id with the two organization identifiers and returns the string array from
        /// Data; its contents are not inspected here.
        /// </summary>
        public string[] SetDefaultPublicFolderMailbox(string id, string organizationId, string organizationDistinguishedName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/SetDefaultPublicFolderMailbox"), new
            {
                id,
                organizationId,
                organizationDistinguishedName
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The trailing comma after organizationDistinguishedName is allowed in an anonymous object
        /// initializer, so the body has the same three properties as the synchronous version.
        /// </summary>
        public async Task<string[]> SetDefaultPublicFolderMailboxAsync(string id, string organizationId, string organizationDistinguishedName)
        {
            var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/SetDefaultPublicFolderMailbox"), new
            {
                id,
                organizationId,
                organizationDistinguishedName,
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Forwards all six arguments as one object. None is checked or defaulted on this side, so
        /// null or empty values reach the server as passed.
        /// </summary>
        public void CreateJournalingContact(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail,
            string defaultOrganizationDomain)
        {
            // The anonymous property names mirror the six parameter names one for one; keep them
            // in step with CreateJournalingContactAsync.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateJournalingContact"), new
            {
                organizationId,
                organizationDistinguishedName,
                contactDisplayName,
                contactAccountName,
                contactEmail,
                defaultOrganizationDomain
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of CreateJournalingContact, building the same six-property body.
        /// </summary>
        public async Task CreateJournalingContactAsync(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail,
            string defaultOrganizationDomain)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateJournalingContact"), new
            {
                organizationId,
                organizationDistinguishedName,
                contactDisplayName,
                contactAccountName,
                contactEmail,
                defaultOrganizationDomain
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Takes no input, yet posts an empty anonymous object as the body rather than null.
        /// </summary>
        public HostedSolution.Journaling.ExchangeSendConnector[] GetSendConnectors()
        {
            // Data is read as an array of send connectors and returned as received.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeSendConnector[], object>(EnviromentHelper.GetUri("ExchangeServer/GetSendConnectors"), new { }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetSendConnectors, also posting an empty anonymous object.
        /// </summary>
        public async Task<HostedSolution.Journaling.ExchangeSendConnector[]> GetSendConnectorsAsync()
        {
            var response = await SendPostRequestAsync<ExchangeSendConnector[], object>(EnviromentHelper.GetUri("ExchangeServer/GetSendConnectors"), new { });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Looks up a single connector by name, sending the name string as the whole body; the
        /// result is the same type SetSendConnector takes.
        /// </summary>
        public HostedSolution.Journaling.ExchangeSendConnector GetSendConnector(string name)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeSendConnector, object>(EnviromentHelper.GetUri("ExchangeServer/GetSendConnector"), name));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetSendConnector with the same address and body.
        /// </summary>
        public async Task<HostedSolution.Journaling.ExchangeSendConnector> GetSendConnectorAsync(string name)
        {
            var response = await SendPostRequestAsync<ExchangeSendConnector, object>(EnviromentHelper.GetUri("ExchangeServer/GetSendConnector"), name);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Posts the connector object itself as the body, not wrapped in an anonymous object.
        /// Nothing is returned, and failure is reported only by the thrown exception.
        /// </summary>
        public void SetSendConnector(HostedSolution.Journaling.ExchangeSendConnector sendConnector)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetSendConnector"), sendConnector));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of SetSendConnector, sending the connector object unwrapped.
        /// </summary>
        public async Task SetSendConnectorAsync(HostedSolution.Journaling.ExchangeSendConnector sendConnector)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetSendConnector"), sendConnector);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Identifies the connector by its name alone, posted as the whole body, as
        /// GetSendConnector does.
        /// </summary>
        public void RemoveSendConnector(string name)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RemoveSendConnector"), name));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of RemoveSendConnector.
        /// </summary>
        public async Task RemoveSendConnectorAsync(string name)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RemoveSendConnector"), name);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// The email string is the whole body, and the matching rule comes back as Data.
        /// </summary>
        public HostedSolution.Journaling.JournalingEmailRule GetJournalingRule(string email)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<JournalingEmailRule, object>(EnviromentHelper.GetUri("ExchangeServer/GetJournalingRule"), email));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetJournalingRule with the same address and body.
        /// </summary>
        public async Task<HostedSolution.Journaling.JournalingEmailRule> GetJournalingRuleAsync(string email)
        {
            var response = await SendPostRequestAsync<JournalingEmailRule, object>(EnviromentHelper.GetUri("ExchangeServer/GetJournalingRule"), email);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Int32 in the type argument is the same type as the int return type. The integer the
        /// server sends back is returned unchanged, and the scope value travels in the same object
        /// as the two email addresses.
        /// </summary>
        public int AddJournalingRule(string recipientEmail, string journalingEmail, HostedSolution.Journaling.JournalingRuleScope scope)
        {
            // Property names recipientEmail, journalingEmail and scope come from the parameters,
            // so renaming any of them changes the body for both this method and its async twin.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Int32, object>(EnviromentHelper.GetUri("ExchangeServer/AddJournalingRule"), new
            {
                recipientEmail,
                journalingEmail,
                scope
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of AddJournalingRule, returning the same Int32 from Data.
        /// </summary>
        public async Task<int> AddJournalingRuleAsync(string recipientEmail, string journalingEmail, HostedSolution.Journaling.JournalingRuleScope scope)
        {
            var response = await SendPostRequestAsync<Int32, object>(EnviromentHelper.GetUri("ExchangeServer/AddJournalingRule"), new
            {
                recipientEmail,
                journalingEmail,
                scope
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Posts recipientEmail as the bare body, the same kind of value AddJournalingRule receives
        /// as its recipientEmail.
        /// </summary>
        public void RemoveJournalingRule(string recipientEmail)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RemoveJournalingRule"), recipientEmail));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of RemoveJournalingRule.
        /// </summary>
        public async Task RemoveJournalingRuleAsync(string recipientEmail)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RemoveJournalingRule"), recipientEmail);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Takes the same six parameters, with the same names, as CreateJournalingContact and
        /// builds an identical body; only the address differs, so a call to the wrong method is not
        /// caught by the compiler.
        /// </summary>
        public void CreateContact(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail,
            string defaultOrganizationDomain)
        {
            // The body mirrors the parameters in order, and each anonymous property takes its name
            // from the matching parameter.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateContact"), new
            {
                organizationId,
                organizationDistinguishedName,
                contactDisplayName,
                contactAccountName,
                contactEmail,
                defaultOrganizationDomain
            }));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of CreateContact, posting to "ExchangeServer/CreateContact" with the same six
        /// properties.
        /// </summary>
        public async Task CreateContactAsync(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail,
            string defaultOrganizationDomain)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateContact"), new
            {
                organizationId,
                organizationDistinguishedName,
                contactDisplayName,
                contactAccountName,
                contactEmail,
                defaultOrganizationDomain
            });

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Posts the account name string as the whole body and reads nothing back; only IsSuccess
        /// decides whether an exception is thrown.
        /// </summary>
        public void DeleteContact(string accountName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/DeleteContact"), accountName));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of DeleteContact.
        /// </summary>
        public async Task DeleteContactAsync(string accountName)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/DeleteContact"), accountName);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Reads a contact's settings by posting the bare account name; Data is read as an
        /// ExchangeContact.
        /// </summary>
        public HostedSolution.ExchangeContact GetContactGeneralSettings(string accountName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeContact, object>(EnviromentHelper.GetUri("ExchangeServer/GetContactGeneralSettings"), accountName));

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetContactGeneralSettings with the same address and body.
        /// </summary>
        public async Task<HostedSolution.ExchangeContact> GetContactGeneralSettingsAsync(string accountName)
        {
            var response = await SendPostRequestAsync<ExchangeContact, object>(EnviromentHelper.GetUri("ExchangeServer/GetContactGeneralSettings"), accountName);

            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// There is no partial form of this call: the signature takes all 26 values, and every one
        /// is placed in the body. The async version lists the same 26 parameters in the same order,
        /// so a new setting has to be added to both signatures and both bodies.
        /// </summary>
        public void SetContactGeneralSettings(string accountName,
            string displayName,
            string email,
            bool hideFromAddressBook,
            string firstName,
            string initials,
            string lastName,
            string address,
            string city,
            string state,
            string zip,
            string country,
            string jobTitle,
            string company,
            string department,
            string office,
            string managerAccountName,
            string businessPhone,
            string fax,
            string homePhone,
            string mobilePhone,
            string pager,
            string webPage,
            string notes,
            int useMapiRichTextFormat,
            string defaultDomain)
        {
            // Each anonymous property takes its name from the matching parameter.
            // hideFromAddressBook goes in as a bool and useMapiRichTextFormat as an int, with no
            // conversion or range check here.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetContactGeneralSettings"), new
            {
                accountName,
                displayName,
                email,
                hideFromAddressBook,
                firstName,
                initials,
                lastName,
                address,
                city,
                state,
                zip,
                country,
                jobTitle,
                company,
                department,
                office,
                managerAccountName,
                businessPhone,
                fax,
                homePhone,
                mobilePhone,
                pager,
                webPage,
                notes,
                useMapiRichTextFormat,
                defaultDomain,
            }));

            // Any setting rejected by the server surfaces here as a single exception for the whole
            // call, not per field.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Async twin of SetContactGeneralSettings, taking the same 26 parameters in the same
        /// order.
        /// </summary>
        public async Task SetContactGeneralSettingsAsync(string accountName,
            string displayName,
            string email,
            bool hideFromAddressBook,
            string firstName,
            string initials,
            string lastName,
            string address,
            string city,
            string state,
            string zip,
            string country,
            string jobTitle,
            string company,
            string department,
            string office,
            string managerAccountName,
            string businessPhone,
            string fax,
            string homePhone,
            string mobilePhone,
            string pager,
            string webPage,
            string notes,
            int useMapiRichTextFormat,
            string defaultDomain)
        {
            // The body must list the same 26 properties as the synchronous version; the trailing
            // comma after defaultDomain is allowed and adds nothing.
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetContactGeneralSettings"), new
            {
                accountName,
                displayName,
                email,
                hideFromAddressBook,
                firstName,
                initials,
                lastName,
                address,
                city,
                state,
                zip,
                country,
                jobTitle,
                company,
                department,
                office,
                managerAccountName,
                businessPhone,
                fax,
                homePhone,
                mobilePhone,
                pager,
                webPage,
                notes,
                useMapiRichTextFormat,
                defaultDomain,
            });

            // As in every method here, a failed response is thrown rather than returned, so the
            // awaited Task faults with the exception from GetException.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
    }
}

/*
 * Sends Exchange organization operations to a remote server as HTTP POST requests and hands back
 * the typed results. Each operation comes as a blocking method and an Async twin. Both build the
 * same endpoint path with EnviromentHelper.GetUri, post the same body through
 * SendPostRequestAsync, and handle the result the same way. A result whose IsSuccess is false is
 * turned into an exception by GetException and thrown, so callers never receive a failed result
 * object. Otherwise Data is returned, or nothing for the void operations. The blocking versions
 * wrap the async call in AsyncHelpers.RunSync, and none of these methods reads or writes a field.
 */
using System;
using System.Linq;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeServerProxy : ServiceProxy
    {
        /// <summary>
        /// Asks the server for its data classifications. The endpoint takes no arguments, yet the
        /// generic call still takes a body parameter, so an empty anonymous object is passed to
        /// fill it.
        /// </summary>
        public async Task<ExchangeDataClassification[]> GetDataClassificationAsync()
        {
            // The body's type argument is object, so any anonymous type can be posted without
            // declaring a request class for each endpoint.
            var result = await SendPostRequestAsync<ExchangeDataClassification[], object>(EnviromentHelper.GetUri("ExchangeServer/GetDataClassification"), new { });
            // IsSuccess is tested before Data is touched, so Data is handed out only from a
            // successful response. Every method below repeats this check in the same place.
            if (!result.IsSuccess)
            {
                // The exception built by GetException is thrown as it is. Callers must therefore
                // catch the exception types that helper produces; nothing here wraps or translates
                // them.
                throw result.GetException();
            }
            else
            {
                // No default is substituted, so the caller receives Data exactly as the result
                // holds it, and no empty array replaces it.
                return result.Data;
            }
        }

        /// <summary>
        /// This is the blocking counterpart of GetOutboundConnectorAsync, and both post to the same
        /// path. A change to the endpoint name has to be made in both methods, or the two will call
        /// different server actions.
        /// </summary>
        public ExchangeOutboundConnector[] GetOutboundConnector()
        {
            // RunSync lets synchronous code reuse the async request path. The calling thread stays
            // blocked until the POST completes or fails.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOutboundConnector[], object>(EnviromentHelper.GetUri("ExchangeServer/GetOutboundConnector"), new { }));
            // A failed request takes the same branch whether it ran through RunSync or was
            // awaited, so the sync and async versions fail the same way.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// This sends the same request as GetOutboundConnector but awaits it, so the caller's
        /// thread is released while the server answers.
        /// </summary>
        public async Task<ExchangeOutboundConnector[]> GetOutboundConnectorAsync()
        {
            var result = await SendPostRequestAsync<ExchangeOutboundConnector[], object>(EnviromentHelper.GetUri("ExchangeServer/GetOutboundConnector"), new { });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Both identifiers travel together in one body. The members of the anonymous type take the
        /// parameter names, so renaming either parameter also renames the member placed in the
        /// request.
        /// </summary>
        public ExchangeDiskspaceStatistics GetExchangeDiskSpaceWithMailboxesInfo(string organizationId, string distinguishedName)
        {
            // No check is made on organizationId or distinguishedName before posting. A null or
            // empty value is sent as it is, and any rejection comes back as a failed result that
            // is then thrown.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeDiskspaceStatistics, object>(EnviromentHelper.GetUri("ExchangeServer/GetExchangeDiskSpaceWithMailboxesInfo"), new { organizationId, distinguishedName }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// This is the async twin of GetExchangeDiskSpaceWithMailboxesInfo, with the same path and
        /// body shape. Keep the two bodies identical, or the server will receive different requests
        /// depending on which method the caller picked.
        /// </summary>
        public async Task<ExchangeDiskspaceStatistics> GetExchangeDiskSpaceWithMailboxesInfoAsync(string organizationId, string distinguishedName)
        {
            var result = await SendPostRequestAsync<ExchangeDiskspaceStatistics, object>(EnviromentHelper.GetUri("ExchangeServer/GetExchangeDiskSpaceWithMailboxesInfo"), new { organizationId, distinguishedName });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Returns the distribution lists that the server reports for this organization and
        /// distinguished name. No filtering or sorting is done here; the array comes back as
        /// received.
        /// </summary>
        public ExchangeEmptyDistributionListModel[] GetEmptyDistributionLists(string organizationId, string distinguishedName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeEmptyDistributionListModel[], object>(EnviromentHelper.GetUri("ExchangeServer/GetEmptyDistributionLists"), new { organizationId, distinguishedName }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of GetEmptyDistributionLists, posting the same two members to the same path.
        /// </summary>
        public async Task<ExchangeEmptyDistributionListModel[]> GetEmptyDistributionListsAsync(string organizationId, string distinguishedName)
        {
            var result = await SendPostRequestAsync<ExchangeEmptyDistributionListModel[], object>(EnviromentHelper.GetUri("ExchangeServer/GetEmptyDistributionLists"), new { organizationId, distinguishedName });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// The parameter IsConsumer keeps its capital letter as the anonymous member name.
        /// CreateMailEnableUser sends isConsumer instead, so the two requests name that member
        /// differently.
        /// </summary>
        public Organization ExtendToExchangeOrganization(string organizationId, string securityGroup, bool IsConsumer)
        {
            // Only identifiers and the flag are sent. The Organization returned is the object
            // typed from the server's reply, not one supplied by the caller.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("ExchangeServer/ExtendToExchangeOrganization"), new { organizationId, securityGroup, IsConsumer }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of ExtendToExchangeOrganization. The body must keep the member IsConsumer
        /// with the same casing as the blocking version.
        /// </summary>
        public async Task<Organization> ExtendToExchangeOrganizationAsync(string organizationId, string securityGroup, bool IsConsumer)
        {
            var result = await SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("ExchangeServer/ExtendToExchangeOrganization"), new { organizationId, securityGroup, IsConsumer });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Every parameter goes into one anonymous body. The quota, size and duration arguments are
        /// forwarded unchanged, and this method checks neither their ranges nor the ordering
        /// between issueWarningKB, prohibitSendKB and prohibitSendReceiveKB.
        /// </summary>
        public ExternalLogResult<string> CreateMailEnableUser(
                       string upn,
                       string organizationId,
                       string organizationDistinguishedName,
                       string securityGroup,
                       string organizationDomain,
                       ExchangeAccountType accountType,
                       string mailboxDatabase,
                       string offlineAddressBook,
                       string addressBookPolicy,
                       string accountName,
                       bool enablePOP,
                       bool enableIMAP,
                       bool enableOWA,
                       bool enableMAPI,
                       bool enableActiveSync,
                       long issueWarningKB,
                       long prohibitSendKB,
                       long prohibitSendReceiveKB,
                       int keepDeletedItemsDays,
                       int maxRecipients,
                       int maxSendMessageSizeKB,
                       int maxReceiveMessageSizeKB,
                       bool hideFromAddressBook,
                       bool isConsumer,
                       // archiving
                       bool enabledLitigationHold,
                       long recoverabelItemsSpace,
                       long recoverabelItemsWarning,
                       int litigationHoldDuration,
                       ImportInfo importInfo)
        {
            // The body lists the parameters in the same order as the signature. A parameter added
            // to the signature but left out of this object is simply not sent, because nothing
            // checks the two against each other.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLogResult<string>, object>(EnviromentHelper.GetUri("ExchangeServer/CreateMailEnableUser"), new
            {
                upn,
                organizationId,
                organizationDistinguishedName,
                securityGroup,
                organizationDomain,
                accountType,
                mailboxDatabase,
                offlineAddressBook,
                addressBookPolicy,
                accountName,
                enablePOP,
                enableIMAP,
                enableOWA,
                enableMAPI,
                enableActiveSync,
                issueWarningKB,
                prohibitSendKB,
                prohibitSendReceiveKB,
                keepDeletedItemsDays,
                maxRecipients,
                maxSendMessageSizeKB,
                maxReceiveMessageSizeKB,
                hideFromAddressBook,
                isConsumer,
                enabledLitigationHold,
                recoverabelItemsSpace,
                recoverabelItemsWarning,
                litigationHoldDuration,
                importInfo
            }));
            // A server-side failure surfaces as an exception. The ExternalLogResult is returned
            // only when the request itself reported success.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// This is the async twin of CreateMailEnableUser. Its body must stay member-for-member
        /// identical to the blocking version, including the recoverabel spelling, because that
        /// spelling becomes the member name.
        /// </summary>
        public async Task<ExternalLogResult<string>> CreateMailEnableUserAsync(
                string upn,
                string organizationId,
                string organizationDistinguishedName,
                string securityGroup,
                string organizationDomain,
                ExchangeAccountType accountType,
                string mailboxDatabase,
                string offlineAddressBook,
                string addressBookPolicy,
                string accountName,
                bool enablePOP,
                bool enableIMAP,
                bool enableOWA,
                bool enableMAPI,
                bool enableActiveSync,
                long issueWarningKB,
                long prohibitSendKB,
                long prohibitSendReceiveKB,
                int keepDeletedItemsDays,
                int maxRecipients,
                int maxSendMessageSizeKB,
                int maxReceiveMessageSizeKB,
                bool hideFromAddressBook,
                bool isConsumer,
                // archiving
                bool enabledLitigationHold,
                long recoverabelItemsSpace,
                long recoverabelItemsWarning,
                int litigationHoldDuration,
                ImportInfo importInfo)
        {
            // Any member added or renamed here must be matched in the blocking method's body, or
            // the two callers will send different requests to the same path.
            var result = await SendPostRequestAsync<ExternalLogResult<string>, object>(EnviromentHelper.GetUri("ExchangeServer/CreateMailEnableUser"), new
            {
                upn,
                organizationId,
                organizationDistinguishedName,
                securityGroup,
                organizationDomain,
                accountType,
                mailboxDatabase,
                offlineAddressBook,
                addressBookPolicy,
                accountName,
                enablePOP,
                enableIMAP,
                enableOWA,
                enableMAPI,
                enableActiveSync,
                issueWarningKB,
                prohibitSendKB,
                prohibitSendReceiveKB,
                keepDeletedItemsDays,
                maxRecipients,
                maxSendMessageSizeKB,
                maxReceiveMessageSizeKB,
                hideFromAddressBook,
                isConsumer,
                enabledLitigationHold,
                recoverabelItemsSpace,
                recoverabelItemsWarning,
                litigationHoldDuration,
                importInfo
            });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }


        /// <summary>
        /// Specifies a Client needed for creating Organization OAB
        /// </summary>
        /// <param name="organizationId">Organization Identifier</param>
        /// <param name="securityGroup">Specifies the security group that contains the users whose mailboxes will be pinned to OAB</param>
        /// <param name="oabVirtualDir">Specifies the virtual OAB directory to use for the new offline address book</param>
        public Organization CreateOrganizationOfflineAddressBook(string organizationId, string securityGroup, string oabVirtualDir)
        {
            // Three string identifiers are posted together, and the reply is typed as an
            // Organization rather than as a result for the address book alone.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationOfflineAddressBook"), new
            {
                organizationId,
                securityGroup,
                oabVirtualDir
            }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of CreateOrganizationOfflineAddressBook, with the same three members and the
        /// same path.
        /// </summary>
        public async Task<Organization> CreateOrganizationOfflineAddressBookAsync(string organizationId, string securityGroup, string oabVirtualDir)
        {
            var result = await SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationOfflineAddressBook"), new
            {
                organizationId,
                securityGroup,
                oabVirtualDir
            });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Specifies a Client needed for updating OAB Virtual Directory
        /// </summary>
        public void UpdateOrganizationOfflineAddressBook(string id)
        {
            // The bare id string is the body here, not an anonymous object, so the request carries
            // a plain value instead of a named member. Only IsSuccess is checked, and no data is
            // read from the result.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/UpdateOrganizationOfflineAddressBook"), id));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Async twin of UpdateOrganizationOfflineAddressBook. The raw id is again passed directly
        /// as the body.
        /// </summary>
        public async Task UpdateOrganizationOfflineAddressBookAsync(string id)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/UpdateOrganizationOfflineAddressBook"), id);
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// The endpoint takes no arguments, so an empty anonymous object is posted. The directory
        /// comes back as the plain string in Data.
        /// </summary>
        public string GetOABVirtualDirectory()
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/GetOABVirtualDirectory"), new { }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of GetOABVirtualDirectory, posting the same empty body.
        /// </summary>
        public async Task<string> GetOABVirtualDirectoryAsync()
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/GetOABVirtualDirectory"), new { });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Posts organizationId together with gal, addressBook, roomList and oab under those member
        /// names. The Organization returned is whatever the server's reply holds for this request.
        /// </summary>
        public Organization CreateOrganizationAddressBookPolicy(string organizationId, string gal, string addressBook, string roomList, string oab)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationAddressBookPolicy"), new
            {
                organizationId,
                gal,
                addressBook,
                roomList,
                oab
            }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of CreateOrganizationAddressBookPolicy. The five members must match the
        /// blocking version's body.
        /// </summary>
        public async Task<Organization> CreateOrganizationAddressBookPolicyAsync(string organizationId, string gal, string addressBook, string roomList, string oab)
        {
            var result = await SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationAddressBookPolicy"), new
            {
                organizationId,
                gal,
                addressBook,
                roomList,
                oab
            });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Specifies a Client needed for deleting organization from exchange
        /// </summary>
        /// <param name="organizationId">Specifies organization id</param>
        /// <returns>Returns true on success, false on failure</returns>
        public bool DeleteOrganization(string organizationId, string distinguishedName, string globalAddressList, string addressList, string roomList,
           string offlineAddressBook, string securityGroup, string addressBookPolicy, ExchangeDomainName[] acceptedDomains)
        {
            // A failed request throws rather than returning false. A false value reaches the
            // caller only when a successful response carries it as Data.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/DeleteOrganization"), new
            {
                organizationId,
                distinguishedName,
                globalAddressList,
                addressList,
                roomList,
                offlineAddressBook,
                securityGroup,
                addressBookPolicy,
                acceptedDomains
            }));
            // Because failure throws, callers that only test the returned bool will not see
            // transport or server errors. They need a try block as well.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of DeleteOrganization. acceptedDomains is passed through as the array given,
        /// null included.
        /// </summary>
        public async Task<bool> DeleteOrganizationAsync(string organizationId, string distinguishedName, string globalAddressList, string addressList, string roomList,
           string offlineAddressBook, string securityGroup, string addressBookPolicy, ExchangeDomainName[] acceptedDomains)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/DeleteOrganization"), new
            {
                organizationId,
                distinguishedName,
                globalAddressList,
                addressList,
                roomList,
                offlineAddressBook,
                securityGroup,
                addressBookPolicy,
                acceptedDomains
            });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Specifies a Client needed for setting storage limits for an organization
        /// </summary>
        /// <param name="organizationDistinguishedName">Represents a distinguishedName for the org</param>
        /// <param name="issueWarningKB">Issue warning quota in KB</param> 
        /// <param name="prohibitSendKB">Prohibit send quota in KB</param>
        /// <param name="prohibitSendReceiveKB">Prohibit send receive quota in KB</param>  
        /// <param name="keepDeletedItemsDays">Keep deleted items days</param>  
        public void SetOrganizationStorageLimits(string organizationDistinguishedName, long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays)
        {
            // The five limits are sent together in one body and nothing is returned. Success is
            // known only by the absence of an exception.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetOrganizationStorageLimits"), new { organizationDistinguishedName, issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Async twin of SetOrganizationStorageLimits, with the same members and no returned data.
        /// </summary>
        public async Task SetOrganizationStorageLimitsAsync(string organizationDistinguishedName, long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetOrganizationStorageLimits"), new { organizationDistinguishedName, issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        ///  Specifies a Client needed for getting mailboxes statistics for an organization
        /// </summary>
        /// <param name="organizationDistinguishedName">Represents a distinguishedName for the org</param>
        /// <returns>Returns ExchangeItemStatistics</returns>
        public ExchangeItemStatistics[] GetMailboxesStatistics(string organizationDistinguishedName)
        {
            // The distinguished name is posted as the raw body, not wrapped in an anonymous
            // object. Wrapping it would change the shape of the body that this endpoint receives.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeItemStatistics[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxesStatistics"), organizationDistinguishedName));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of GetMailboxesStatistics. The raw string body must stay unwrapped here too.
        /// </summary>
        public async Task<ExchangeItemStatistics[]> GetMailboxesStatisticsAsync(string organizationDistinguishedName)
        {
            var result = await SendPostRequestAsync<ExchangeItemStatistics[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxesStatistics"), organizationDistinguishedName);
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Adds a new accepted domain to the list, which is used for PrimarySmptAddress filter at user creation
        /// </summary>
        /// <param name="domain">The accepted domain name</param>
        public void AddAcceptedDomain(string domain)
        {
            // As with GetMailboxesStatistics, the domain string itself is the body. No member name
            // is attached to it.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/AddAcceptedDomain"), domain));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Async twin of AddAcceptedDomain, posting the same bare string.
        /// </summary>
        public async Task AddAcceptedDomainAsync(string domain)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/AddAcceptedDomain"), domain);
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        public void ChangeAcceptedDomainType(string domain, ExchangeAcceptedDomainType domainType)
        {
            // Unlike AddAcceptedDomain, the domain travels inside an anonymous object next to
            // domainType, so these two endpoints receive bodies of different shapes.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/ChangeAcceptedDomainType"), new { domain, domainType }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Async twin of ChangeAcceptedDomainType, posting the same two-member body.
        /// </summary>
        public async Task ChangeAcceptedDomainTypeAsync(string domain, ExchangeAcceptedDomainType domainType)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/ChangeAcceptedDomainType"), new { domain, domainType });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
        }

        /// <summary>
        /// Posts an empty body and returns the domain names as the string array held in Data.
        /// </summary>
        public string[] GetAuthoritativeDomains()
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetAuthoritativeDomains"), new { }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }

        /// <summary>
        /// Async twin of GetAuthoritativeDomains, posting to the same path with the same empty
        /// body.
        /// </summary>
        public async Task<string[]> GetAuthoritativeDomainsAsync()
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetAuthoritativeDomains"), new { });
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            else
            {
                return result.Data;
            }
        }
    }
}

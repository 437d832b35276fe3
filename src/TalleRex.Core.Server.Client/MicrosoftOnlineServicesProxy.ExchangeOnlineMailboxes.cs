/*
 * Forwards Office 365, Azure AD cache and Exchange Online mailbox operations to a remote service
 * by calling the inherited SendPostRequestAsync with a route from
 * EnviromentHelper.GetUri("MicrosoftOnlineServices/...") and a payload. Every method checks the
 * returned result's IsSuccess flag and, when it is false, throws the exception from GetException;
 * otherwise it returns result.Data or nothing. Nearly every operation has a blocking form that
 * wraps the same call in Helpers.AsyncHelpers.RunSync and an awaitable Async form that sends the
 * same route and payload. The methods share no state here and can be called in any order; each one
 * sends one request.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Helpers = TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region [ Office 365 - Microsoft Graph ]

        /// <summary>
        /// This method has only an awaitable form; there is no blocking counterpart in this class.
        /// </summary>
        public async Task<OrganizationSecurityGroup[]> GetO365DistributionListGroupsAsync(
            OrganizationO365Settings orgSettings)
        {
            // The settings object is sent as the whole payload rather than wrapped in an anonymous
            // object, so the service receives its members directly.
            var result =
                await SendPostRequestAsync<OrganizationSecurityGroup[], object>(
                        EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DistributionListGroups"), orgSettings);
            // A failed call surfaces as the exception from GetException, so callers never see a
            // null or empty array in place of an error.
            if (!result.IsSuccess)
                throw result.GetException();
            // Data is returned as received, with no null check and no copy into a new array.
            return result.Data;
        }

        /// <summary>
        /// Blocking form: RunSync waits on the awaitable request, so the calling thread is held
        /// until the service answers or the call fails.
        /// </summary>
        public void RemoveUserFromO365Group(OrganizationO365Settings orgSettings,
            OrganizationSecurityGroup groupToSync, ExchangeAccount account)
        {
            // The anonymous object takes its member names from the parameter names, so renaming
            // orgSettings, groupToSync or account also renames the payload members the service
            // receives.
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveUserFromO365Group"),
                new {orgSettings, groupToSync, account}));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Sends the same route and payload as RemoveUserFromO365Group, so the two forms stay
        /// interchangeable only while both are edited together.
        /// </summary>
        public async Task RemoveUserFromO365GroupAsync(OrganizationO365Settings orgSettings,
            OrganizationSecurityGroup groupToSync, ExchangeAccount account)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveUserFromO365Group"),
                new {orgSettings, groupToSync, account});
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Mirrors RemoveUserFromO365Group with a different route; the three arguments go as one
        /// anonymous payload, and only IsSuccess is read from the result.
        /// </summary>
        public void AddUserToO365Group(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync,
            ExchangeAccount account)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddUserToO365Group"),
                new {orgSettings, groupToSync, account}));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of AddUserToO365Group; its route string and payload shape must match the
        /// blocking form.
        /// </summary>
        public async Task AddUserToO365GroupAsync(OrganizationO365Settings orgSettings,
            OrganizationSecurityGroup groupToSync, ExchangeAccount account)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddUserToO365Group"),
                new {orgSettings, groupToSync, account});
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// The settings are sent as the bare payload, and the license array in Data is returned
        /// only after IsSuccess is confirmed.
        /// </summary>
        public MsolAccountLicense[] GetAllAssignedLicenses(OrganizationO365Settings settings)
        {
            // The type arguments fix the expected reply as MsolAccountLicense[] and the payload as
            // object, which lets the settings instance pass without a wrapper.
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<MsolAccountLicense[], object>(
                        EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllAssignedLicenses"), settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetAllAssignedLicenses, with the same route and bare settings payload.
        /// </summary>
        public async Task<MsolAccountLicense[]> GetAllAssignedLicensesAsync(OrganizationO365Settings settings)
        {
            var result =
                await SendPostRequestAsync<MsolAccountLicense[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllAssignedLicenses"), settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        #endregion

        /// <summary>
        /// Returns the service's bool verdict. A failed request throws instead of returning false,
        /// so false here means the service answered and rejected the credentials.
        /// </summary>
        public bool CheckAccountCredentials(string username, string password)
        {
            // Username and password travel together in one anonymous payload whose member names
            // are the parameter names.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<bool, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckAccountCredentials"),
                    new {username, password}));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of CheckAccountCredentials; a transport or service failure throws rather
        /// than yielding false.
        /// </summary>
        public async Task<bool> CheckAccountCredentialsAsync(string username, string password)
        {
            var result = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckAccountCredentials"),
                new {username, password});
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        #region [ AzureAD ]

        /// <summary>
        /// No input is needed, so an empty new object() is posted only to satisfy the payload
        /// argument.
        /// </summary>
        public void ClearCache()
        {
            // This uses the overload with a single type argument, and only IsSuccess is read from
            // the result, so nothing is returned.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ClearCache"),
                    new object()));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ClearCache, posting the same empty object to the same route.
        /// </summary>
        public async Task ClearCacheAsync()
        {
            var result = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/ClearCache"),
                new object());
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Like ClearCache, it sends an empty object and only checks success; which entries count
        /// as expired is decided by the service.
        /// </summary>
        public void ClearExpiredItemsOfCache()
        {
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/ClearExpiredItemsOfCache"), new object()));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ClearExpiredItemsOfCache with the same route and empty payload.
        /// </summary>
        public async Task ClearExpiredItemsOfCacheAsync()
        {
            var result = await SendPostRequestAsync<object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/ClearExpiredItemsOfCache"), new object());
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Requests the count with an empty payload; the reply is typed as int, so Data is a number
        /// even when the cache is empty.
        /// </summary>
        public int CountOfCachedItems()
        {
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<int, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CountOfCachedItems"),
                    new object()));
            if (!result.IsSuccess)
                throw result.GetException();
            // A value of 0 is a real count, because failures throw before this line.
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of CountOfCachedItems, returning the same int from Data.
        /// </summary>
        public async Task<int> CountOfCachedItemsAsync()
        {
            var result = await SendPostRequestAsync<int, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CountOfCachedItems"),
                new object());
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        #endregion

        #region [ ExchangeOnline ]

        #region [ CredentialsBased ]

        /// <summary>
        /// The credentials object itself is the payload, so the service sees its members at the top
        /// level rather than under a credentials member.
        /// </summary>
        public void ClearItemFromCache(ExchangeOnlineCredentials credentials)
        {
            // This uses the non-generic overload, so no reply data is read; success is judged only
            // by IsSuccess.
            var result = Helpers.AsyncHelpers.RunSync(() =>
                SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/ClearItemFromCache"),
                    credentials));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ClearItemFromCache, sending the same bare credentials payload.
        /// </summary>
        public async Task ClearItemFromCacheAsync(ExchangeOnlineCredentials credentials)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/ClearItemFromCache"), credentials);
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #region [ MailBox ]

        /// <summary>
        /// userPrincipalName defaults to null, but it remains a member of the anonymous payload, so
        /// the service always receives both members and decides what a null name means.
        /// </summary>
        public ExchangeOnlineMailboxTableItem[] GetExchangeOnlineMailBoxes(ExchangeOnlineCredentials credentials,
            string userPrincipalName = null)
        {
            // The credentials are nested under a credentials member here, unlike
            // ClearItemFromCache, which sends them bare.
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<ExchangeOnlineMailboxTableItem[], object>(
                        EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailBoxes"),
                        new {credentials, userPrincipalName}));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetExchangeOnlineMailBoxes, with the same optional null
        /// userPrincipalName and payload shape.
        /// </summary>
        public async Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailBoxesAsync(
            ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            var result =
                await SendPostRequestAsync<ExchangeOnlineMailboxTableItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailBoxes"),
                    new {credentials, userPrincipalName});
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Only a tenant id string is posted, with no credentials, and it is sent as the bare
        /// payload rather than wrapped in an object.
        /// </summary>
        public ExchangeOnlineMailboxTableItem[] GetExchangeOnlineMailBoxesFromGraph(string tenantId)
        {
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<ExchangeOnlineMailboxTableItem[], object>(
                        EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailBoxesFromGraph"),
                        tenantId));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetExchangeOnlineMailBoxesFromGraph, posting the tenant id string as
        /// the whole payload.
        /// </summary>
        public async Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailBoxesFromGraphAsync(string tenantId)
        {
            var result =
                await SendPostRequestAsync<ExchangeOnlineMailboxTableItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineMailBoxesFromGraph"),
                    tenantId);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        #endregion

        #region [ PublicFolders ]

        /// <summary>
        /// Posts the credentials bare and returns the folder array from Data after the success
        /// check.
        /// </summary>
        public ExchangeOnlinePublicFolder[] GetExchangeOnlinePublicFolders(ExchangeOnlineCredentials credentials)
        {
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<ExchangeOnlinePublicFolder[], object>(
                        EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlinePublicFolders"),
                        credentials));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetExchangeOnlinePublicFolders with the same route and payload.
        /// </summary>
        public async Task<ExchangeOnlinePublicFolder[]> GetExchangeOnlinePublicFoldersAsync(
            ExchangeOnlineCredentials credentials)
        {
            var result =
                await SendPostRequestAsync<ExchangeOnlinePublicFolder[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlinePublicFolders"), credentials);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        #endregion

        #region [ MailBox Information ]

        /// <summary>
        /// The mailbox is chosen by mailboxName alongside the credentials; the single
        /// general-information object in Data is returned as received.
        /// </summary>
        public ExchangeOnlineMailboxGeneral GetMailboxGeneralInformation(ExchangeOnlineCredentials credentials,
            string mailboxName)
        {
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync<ExchangeOnlineMailboxGeneral, object>(
                        EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxGeneralInformation"),
                        new {credentials, mailboxName}));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetMailboxGeneralInformation with the same two-member payload.
        /// </summary>
        public async Task<ExchangeOnlineMailboxGeneral> GetMailboxGeneralInformationAsync(
            ExchangeOnlineCredentials credentials, string mailboxName)
        {
            var result =
                await SendPostRequestAsync<ExchangeOnlineMailboxGeneral, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxGeneralInformation"),
                    new {credentials, mailboxName});
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The password and generalInformation go in the same payload as the credentials, so the
        /// mailbox is created in one request with its initial settings.
        /// </summary>
        public void CreateMailbox(ExchangeOnlineCredentials credentials, string mailboxName, string password,
            ExchangeOnlineMailboxShortGeneral generalInformation)
        {
            // Nothing is read from the reply besides IsSuccess, so a caller that needs the new
            // mailbox's details must request them separately, for example with
            // GetMailboxGeneralInformation.
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMailbox"),
                        new {credentials, mailboxName, password, generalInformation}));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of CreateMailbox; its four payload member names must match the blocking
        /// form.
        /// </summary>
        public async Task CreateMailboxAsync(ExchangeOnlineCredentials credentials, string mailboxName,
            string password,
            ExchangeOnlineMailboxShortGeneral generalInformation)
        {
            var result =
                await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMailbox"),
                    new {credentials, mailboxName, password, generalInformation});
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Takes the same short general-information type that CreateMailbox accepts, sent with the
        /// credentials and mailbox name, and reports nothing but success or an exception.
        /// </summary>
        public void SetMailboxGeneralInformation(ExchangeOnlineCredentials credentials, string mailboxName,
            ExchangeOnlineMailboxShortGeneral generalInformation)
        {
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync(
                        EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxGeneralInformation"),
                        new {credentials, mailboxName, generalInformation}));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of SetMailboxGeneralInformation with the same route and payload.
        /// </summary>
        public async Task SetMailboxGeneralInformationAsync(ExchangeOnlineCredentials credentials, string mailboxName,
            ExchangeOnlineMailboxShortGeneral generalInformation)
        {
            var result =
                await SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxGeneralInformation"),
                    new {credentials, mailboxName, generalInformation});
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion

        #region [ Hide from address lists ]

        /// <summary>
        /// The hide flag travels as a payload member, so one route serves both hiding (true) and
        /// showing again (false).
        /// </summary>
        public void HideFromAddressLists(ExchangeOnlineCredentials credentials, string mailboxName, bool hide)
        {
            var result =
                Helpers.AsyncHelpers.RunSync(() =>
                    SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/HideFromAddressLists"),
                        new {credentials, mailboxName, hide}));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of HideFromAddressLists, sending the same three-member payload including
        /// the hide flag.
        /// </summary>
        public async Task HideFromAddressListsAsync(ExchangeOnlineCredentials credentials, string mailboxName,
            bool hide)
        {
            var result =
                await SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/HideFromAddressLists"),
                    new {credentials, mailboxName, hide});
            if (!result.IsSuccess)
                throw result.GetException();
        }
        #endregion

        #endregion



        #endregion
    }
}

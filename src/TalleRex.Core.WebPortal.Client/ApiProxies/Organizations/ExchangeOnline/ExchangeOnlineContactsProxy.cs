/*
 * Implements the contacts controller interface on the client: looking up a contact, listing
 * contacts a page at a time, reading and updating mail flow, and creating, updating and removing
 * contacts. Each method posts to a route under Organizations/ExchangeOnline/ExchangeOnlineContacts
 * named after itself, with its arguments wrapped in an anonymous object. Reads use Post<T> and
 * return its typed result, while writes use the non-generic Post and return a bare Task. Methods
 * come in pairs, and the second of each pair also passes a nullable cancellation token and
 * timeout. No state is shared between calls and no call order is enforced, so a mail flow fetched
 * with GetContactMailFlow is not required before UpdateContactMailFlow.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline
{
    /// <summary>
    /// Both constructor arguments are handed to ProxyBase, which supplies Post, and the class keeps
    /// no fields of its own.
    /// </summary>
    public class ExchangeOnlineContactsProxy(
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager) : 
        ProxyBase<IExchangeOnlineContactsController>(httpClientFactory, navigationManager),
        IExchangeOnlineContactsController
    {
        /// <summary>
        /// The payload holds orgItemId and accountName as named properties, and accountName is not
        /// checked for null or empty here, so whatever the caller gives is sent.
        /// </summary>
        public async Task<EOContact> GetContact(int orgItemId, string accountName)
        {
            return await Post<EOContact>(
                "Organizations/ExchangeOnline/ExchangeOnlineContacts/GetContact",
                new { orgItemId, accountName });
        }

        public async Task<EOContact> GetContact(int orgItemId, string accountName,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EOContact>(
                "Organizations/ExchangeOnline/ExchangeOnlineContacts/GetContact",
                new { orgItemId, accountName }, cancellationToken, timeout);
        }

        /// <summary>
        /// The proxy does no paging or searching itself: it sends the filter object whole and
        /// returns the TablePagedDataUi&lt;EOAccount&gt; that Post&lt;T&gt; yields.
        /// </summary>
        public async Task<TablePagedDataUi<EOAccount>> GetContactsPagedList(int orgItemId,
            TableSearchPagedFilter filter)
        {
            return await Post<TablePagedDataUi<EOAccount>>(
                "Organizations/ExchangeOnline/ExchangeOnlineContacts/GetContactsPagedList",
                new { orgItemId, filter });
        }

        public async Task<TablePagedDataUi<EOAccount>> GetContactsPagedList(int orgItemId,
            TableSearchPagedFilter filter,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<EOAccount>>(
                "Organizations/ExchangeOnline/ExchangeOnlineContacts/GetContactsPagedList",
                new { orgItemId, filter }, cancellationToken, timeout);
        }

        public async Task<EOMailFlowUi> GetContactMailFlow(int orgItemId, string accountName)
        {
            return await Post<EOMailFlowUi>(
                "Organizations/ExchangeOnline/ExchangeOnlineContacts/GetContactMailFlow",
                new { orgItemId, accountName });
        }

        public async Task<EOMailFlowUi> GetContactMailFlow(int orgItemId, string accountName,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EOMailFlowUi>(
                "Organizations/ExchangeOnline/ExchangeOnlineContacts/GetContactMailFlow",
                new { orgItemId, accountName }, cancellationToken, timeout);
        }

        /// <summary>
        /// Because this uses the non-generic Post, the returned Task carries no result, and
        /// mailFlow travels next to the two identifiers under the property name mailFlow.
        /// </summary>
        public async Task UpdateContactMailFlow(int orgItemId, string accountName, EOMailFlowUi mailFlow)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/UpdateContactMailFlow",
                new { orgItemId, accountName, mailFlow });
        }

        public async Task UpdateContactMailFlow(int orgItemId, string accountName, EOMailFlowUi mailFlow,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/UpdateContactMailFlow",
                new { orgItemId, accountName, mailFlow }, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike the other writes, this sends no account name, so the payload is only orgItemId
        /// and the newContact object.
        /// </summary>
        public async Task CreateContact(int orgItemId, EOCreateContact newContact)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/CreateContact",
                new { orgItemId, newContact });
        }

        public async Task CreateContact(int orgItemId, EOCreateContact newContact, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/CreateContact",
                new { orgItemId, newContact }, cancellationToken, timeout);
        }

        public async Task UpdateContact(int orgItemId, string accountName, EOContact contact)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/UpdateContact",
                new { orgItemId, accountName, contact });
        }

        public async Task UpdateContact(int orgItemId, string accountName, EOContact contact,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/UpdateContact",
                new { orgItemId, accountName, contact }, cancellationToken, timeout);
        }

        /// <summary>
        /// Removal uses accountId instead of accountName, and the payload property is named
        /// accountId to match the parameter.
        /// </summary>
        public async Task RemoveContact(int orgItemId, string accountId)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/RemoveContact",
                new { orgItemId, accountId });
        }

        /// <summary>
        /// This sends the same payload as the overload above, and cancellationToken and timeout go
        /// to Post as nullable values, so a null for either is passed on rather than replaced here.
        /// </summary>
        public async Task RemoveContact(int orgItemId, string accountId, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineContacts/RemoveContact",
                new { orgItemId, accountId }, cancellationToken, timeout);
        }
    }
}

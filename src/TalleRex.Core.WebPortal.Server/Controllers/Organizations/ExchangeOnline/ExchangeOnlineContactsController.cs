/*
 * Exposes contact operations for an Exchange Online orgItemId as authorized POST endpoints. Each
 * endpoint is a thin call on Proxies.ExchangeOnline, with a WebMapper or inline conversion between
 * web DTOs and provider types. Only the paged list adds logic: it normalizes the page size, turns
 * the page index into a start row, and reshapes the provider's page into a TablePagedDataUi of
 * slim EOAccount rows through GetAccountsFromPagedList.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    [Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class ExchangeOnlineContactsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
        : ControllerBaseExt(proxies, authorizedUser), IExchangeOnlineContactsController
    {
        [HttpPost]
        public async Task<EOContact> GetContact(int orgItemId, string accountName)
        {
            var exchangeOnlineContact = await Proxies.ExchangeOnline.GetContactAsync(orgItemId, accountName);
            return exchangeOnlineContact.ToEOContact();
        }

        [HttpPost]
        public async Task<TablePagedDataUi<EOAccount>> GetContactsPagedList(int orgItemId, TableSearchPagedFilter filter)
        {
            // A page size of zero or below is replaced with 10 on the incoming filter object
            // itself. Without it, a PageSize of 0 would make the start row 0 for every page.
            if (filter.PageSize < 1)
            {
                filter.PageSize = 10;
            }

            // Converts the zero-based page index to a row offset: PageIndex 2 with PageSize 10
            // gives startRow 20, and PageSize is passed as the row count that follows.
            int startRow = filter.PageIndex * filter.PageSize;

            var exchangeOnlineContacts =
                await Proxies.ExchangeOnline.GetMailContactsPagedAsync(orgItemId, filter.FilterColumn, filter.FilterValue, filter.FilterColumn, startRow, filter.PageSize);

            // Data holds only this page's rows, while Total comes from the provider's TotalCount
            // rather than from the length of Data.
            var result = new TablePagedDataUi<EOAccount>()
            {
                Data = GetAccountsFromPagedList(exchangeOnlineContacts),
                Total = exchangeOnlineContacts.TotalCount
            };

            return result;
        }

        [HttpPost]
        public async Task<EOMailFlowUi> GetContactMailFlow(int orgItemId, string accountName)
        {
            var mailFlow = await Proxies.ExchangeOnline.GetContactMailFlowAsync(orgItemId, accountName);
            return WebMapper.ToEOMailFlowUi(mailFlow);
        }

        [HttpPost]
        public async Task UpdateContactMailFlow(int orgItemId, string accountName, EOMailFlowUi mailFlow)
        {
            // The UI mail-flow model is converted to the provider type before the proxy call, and
            // accountName selects which contact is changed.
            var exchangeContact = WebMapper.ToExchangeOnlineContactMailFlow(mailFlow);
            await Proxies.ExchangeOnline.SetContactMailFlowAsync(orgItemId, accountName, exchangeContact);
        }

        [HttpPost]
        public async Task CreateContact(int orgItemId, EOCreateContact newContact)
        {
            // Only Name and Email are copied into the provider request; anything else on
            // EOCreateContact is not sent.
            var domain = new ExchangeOnlineCreateContact()
            {
                Name = newContact.Name,
                Email = newContact.Email
            };
            await Proxies.ExchangeOnline.CreateContactAsync(orgItemId, domain);
        }

        [HttpPost]
        public async Task UpdateContact(int orgItemId, string accountName, EOContact contact)
        {
            // The whole EOContact is mapped through ToExchangeOnlineContact, while the target
            // contact is chosen by the separate accountName argument, not by anything inside the
            // DTO.
            var exchangeContact = contact.ToExchangeOnlineContact();
            await Proxies.ExchangeOnline.SetContactAsync(orgItemId, accountName, exchangeContact);
        }

        [HttpPost]
        public async Task RemoveContact(int orgItemId, string accountId)
        {
            // The contact is addressed by accountId here, whereas the other contact calls take
            // accountName.
            await Proxies.ExchangeOnline.RemoveContactAsync(orgItemId, accountId);
        }

        /// <summary>
        /// Projects each contact, in page order, into an EOAccount carrying only Id, DisplayName
        /// and PrimaryEmailAddress. The array is sized from Items.Count, so an empty page yields an
        /// empty array, and other EOAccount members are not set here.
        /// </summary>
        private EOAccount[] GetAccountsFromPagedList(ExchangeOnlineContactsPaged contactsPaged)
        {
            var result = new EOAccount[contactsPaged.Items.Count];
            for (int i = 0; i < contactsPaged.Items.Count; i++)
            {
                var item = contactsPaged.Items[i];
                result[i] = new EOAccount
                {
                    Id = item.Id,
                    DisplayName = item.DisplayName,
                    PrimaryEmailAddress = item.PrimaryEmailAddress,
                };
            }

            return result;
        }
    }
}

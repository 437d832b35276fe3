namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineContactsController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineContactsController
    {
        Task<EOContact> GetContact(int orgItemId, string accountName);

        Task<TablePagedDataUi<EOAccount>> GetContactsPagedList(int orgItemId, TableSearchPagedFilter filter);

        Task<EOMailFlowUi> GetContactMailFlow(int orgItemId, string accountName);

        Task UpdateContactMailFlow(int orgItemId, string accountName, EOMailFlowUi mailFlow);

        Task CreateContact(int orgItemId, EOCreateContact newContact);

        Task UpdateContact(int orgItemId, string accountName, EOContact contact);

        Task RemoveContact(int orgItemId, string accountId);
    }
}

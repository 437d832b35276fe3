namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeServerContactsController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeServerContactsController
    {
        Task<TablePagedDataUi<ExchangeAccountUi>> GetContactsPaged(int orgItemId, TableSearchPagedFilter filter);

        Task DeleteContact(int orgItemId, int contactId);

        Task CreateContact(int orgItemId, string displayName, string email);

        Task<ExchangeContactUi> GetContactSettings(int orgItemId, int contactId);

        Task<ContactsMailFlowUi> GetContactMailFlowSettings(int orgItemId, int contactId);

        Task UpdateContactGeneralSettings(int orgItemId, int contactId, ExchangeContactUi model);

        Task UpdateContactMailFlowSettings(int orgItemId, int contactId, ContactsMailFlowUi model);
    }
}

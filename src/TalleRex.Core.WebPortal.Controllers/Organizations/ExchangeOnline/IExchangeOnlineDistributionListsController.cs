namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineDistributionListsController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineDistributionListsController
    {
        Task<EODistributionGroupGeneralSettings> GetExchangeOnlineDistributionGroupGeneralSettings(int itemId, string name);

        Task<List<ExchangeAccountUi>> GetExchangeOnlineAccounts(int itemId, string accountType);

        Task SetDistributionGroupGeneralSettings(int itemId, EODistributionGroupGeneralSettings generalSettings);

        Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineDistributionListRowPaged(EODListTablePagedFilter filter);

        Task<List<ExchangeOnlineEmailAddressUi>> GetExchangeOnlineEmailAdresses(int orgItemId, string identity);

        Task SetDistributionGroupEmailAddresses(int orgItemId, string identity, ExchangeOnlineEmailAddressUi[] eOEmailAddresses);

        Task<EOAccount> GetDistributionGroup(int orgItemId, string name);

        Task<EOMailFlowUi> GetDistributionGroupMailFlow(int orgItemId, string name);

        Task SetDistributionGroupMailFlow(int orgItemId, string name, EOMailFlowUi mailFlowUi);

        Task SetDistributionGroupMemberOf(int orgItemId, string name, EODistributionGroupMemberOfUpdate groupMemberOfUpdate);

        Task<EOAccount[]> GetDistributionGroupMemberOf(int orgItemId, string name);

        Task SetDistributionGroupPermissions(int orgItemId, string name, EODistributionGroupPermissions groupPermissions);

        Task<EODistributionGroupPermissions> GetDistributionGroupPermissions(int orgItemId, string name);

        Task DeleteDistributionGroup(int orgItemId, string identity);

        Task CreateDistributionGroup(int orgItemId, EOCreateDistributionGroup distributionGroup);

        Task<ExchangeAccountUi[]> GetDistributionGroupImport(int itemId);

        Task SetDistributionGroupImport(int orgItemId, ExchangeAccountUi[] accounts);

        Task<string> GetExchangeOnlineDistributionGroupNotes(int itemId, string identity);
    }
}

namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineMailEnabledSecurityGroupsController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineMailEnabledSecurityGroupsController
    {
        Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineMailEnabledSecurityGroupRowPaged(EODListTablePagedFilter filter);

        Task CreateMailEnabledSecurityGrou(int orgItemId, EOCreateDistributionGroup distributionGroup);
    }
}

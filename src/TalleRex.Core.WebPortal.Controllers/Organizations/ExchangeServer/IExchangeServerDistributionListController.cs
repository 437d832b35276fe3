namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeServerDistributionListController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeServerDistributionListController
    {
        Task<TablePagedDataUi<DistributionListRow>> GetDistributionListsPaged(DistributionListTableFilter filter);

        Task SetLocation(int[]? accountIds, int location, int orgItemId);

        Task SetJournaling(int[]? accountIds, int orgItemId, int journalingRuleId, JournalingRuleScopeUi? journalingRuleScope);

        Task<string> GetDistributionGroupNotes(int orgItemId, int accountId);

        Task DeleteDistributionList(int orgItemId, int accountId);

        Task<int> CreateDistributionList(int orgItemId, DistributionListCreateUi? model);

        Task<bool> IsImportEnabled();

        Task<DistributionListEditGeneralUi> GetDistributionListEditGeneralSettings(int distributionListId, int orgItemId, int packageId);

        Task UpdateDistributionListGeneralSettings(int orgItemId, int distributionListId, DistributionListEditGeneralUi? model);

        Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int distributionListId);

        Task UpdateEmailAddresses(int orgItemId, int distributionListId, string[]? emailAddresses, string primary);

        Task<DistributionListMailFlowUi> GetDistributionListMailFlowSettings(int distributionListId, int orgItemId);

        Task UpdateDistributionListMailFlowSettings(int distributionListId, int orgItemId, DistributionListMailFlowUi? model);

        Task<DistributionListPermissionsUi> GetDistributionListPermissions(int distributionListId, int orgItemId);

        Task UpdateDistributionListPermissions(int distributionListId, int orgItemId, DistributionListPermissionsUi? model);

        Task<DistributionListMemberOfUi> GetDistributionListMemberOf(int distributionListId, int orgItemId, int packageId);

        Task UpdateDistributionListMemberOf(int distributionListId, int orgItemId, int packageId, DistributionListMemberOfUi? model);
    }
}

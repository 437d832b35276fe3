namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeServerDynamicDistributionListsController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeServerDynamicDistributionListsController
    {
        Task<List<DynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId);

        Task Create(int itemId, DynamicDistributionGroupUi model);

        Task Remove(int itemId, string identity);

        Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int itemId);

        Task<DynamicDistributionGroupUi> GetDynamicDistributionListByIdentity(int orgItemId, string identity);

        Task UpdateDynamicDistributionGroup(int orgItemId, DynamicDistributionGroupUi model);

        Task<DeliveryManagementUi> GetDeliveryManagement(int orgItemId, string identity);

        Task UpdateDeliveryManagement(int orgItemId, DeliveryManagementUi model);

        Task<MessageApprovalUi> GetMessageApproval(int orgItemId, string identity);

        Task UpdateMessageApproval(int orgItemId, MessageApprovalUi model);

        Task<EmailOptionsUi> GetEmailOptions(int orgItemId, string identity);

        Task UpdateEmailOptions(int orgItemId, EmailOptionsUi model);

        Task<MailTipUi> GetMailTip(int orgItemId, string identity);

        Task UpdateMailTip(int orgItemId, MailTipUi model);

        Task<GroupDelegationUi> GetGroupDelegation(int orgItemId, string identity);

        Task UpdateGroupDelegation(int orgItemId, GroupDelegationUi model);
    }
}

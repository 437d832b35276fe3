namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineDynamicDistributionListsController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineDynamicDistributionListsController
    {
        Task<List<ExchangeOnlineDynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId);

        Task Create(int itemId, ExchangeOnlineDynamicDistributionGroupUi model);

        Task Remove(int itemId, string identity);

        Task<ExchangeOnlineDynamicDistributionGroupUi> GetExchangeOnlineDynamicDistributionListByIdentity(int orgItemId, string identity);

        Task UpdateDynamicDistributionGroup(int orgItemId, ExchangeOnlineDynamicDistributionGroupUi model);

        Task<ExchangeOnlineDeliveryManagementUi> GetDeliveryManagement(int orgItemId, string identity);

        Task UpdateDeliveryManagement(int orgItemId, ExchangeOnlineDeliveryManagementUi model);

        Task<ExchangeOnlineMessageApprovalUi> GetMessageApproval(int orgItemId, string identity);

        Task UpdateMessageApproval(int orgItemId, ExchangeOnlineMessageApprovalUi model);

        Task<ExchangeOnlineEmailOptionsUi> GetEmailOptions(int orgItemId, string identity);

        Task UpdateEmailOptions(int orgItemId, ExchangeOnlineEmailOptionsUi model);

        Task<ExchangeOnlineMailboxMailTipsUi> GetMailTip(int orgItemId, string identity);

        Task UpdateMailTip(int orgItemId, ExchangeOnlineMailboxMailTipsUi model);

        Task<ExchangeOnlineGroupDelegationUi> GetGroupDelegation(int orgItemId, string identity);

        Task UpdateGroupDelegation(int orgItemId, ExchangeOnlineGroupDelegationUi model);

        Task<EOAccount[]> GetDynamicDistributionGroupRecipients(int orgItemId, string identity);
    }
}

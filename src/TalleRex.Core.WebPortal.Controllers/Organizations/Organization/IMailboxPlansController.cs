namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

    /// <summary>
    /// Actions of the WebPortal server's MailboxPlansController, called by the client through its proxy.
    /// </summary>
    public interface IMailboxPlansController
    {
        Task<ExchangeMailboxPlanUi[]?> GetExchangeMailboxPlans(int? itemId);

        Task<int> AddExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan);

        Task<ExchangeMailboxPlanUi?> GetExchangeMailboxPlan(int? itemId, int planId);

        Task DeleteExchangeMailboxPlan(int? itemId, int planId);

        Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId);

        Task SetOrganizationDefaultExchangeMailboxPlan(int? itemId, int planId);

        Task UpdateExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan);

        Task RestampOrganizationMailboxes(int orgItemId, int sourcePlanId, int targetPlanId);
    }
}

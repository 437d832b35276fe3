namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

    /// <summary>
    /// Actions of the WebPortal server's TransportRulesController, called by the client through its proxy.
    /// </summary>
    public interface ITransportRulesController
    {
        Task<TransportRuleRow[]> GetTransportRules(int orgItemId);

        Task MoveRule(int orgItemId, string identity, bool moveDown);

        Task DeleteRule(int orgItemId, string identity);

        Task<TransportRuleUi> GetTransportRule(int orgItemId, string identity);

        Task CreateRule(int orgItemId, TransportRuleUi rule);

        Task UpdateRule(int orgItemId, TransportRuleUi rule);

        Task<MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId);

        Task<ExchangeRmsTemplateUi[]> GetRmsTemplates(int orgItemId);
    }
}

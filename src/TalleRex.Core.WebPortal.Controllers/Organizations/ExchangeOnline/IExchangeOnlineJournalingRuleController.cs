namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineJournalingRuleController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineJournalingRuleController
    {
        Task<List<ExchangeOnlineJournalingRuleUI>> GetJournalingRules(int itemId);

        Task<ExchangeOnlineJournalingRuleEditUi> Get(int itemId, string identity);

        Task Create(int itemId, ExchangeOnlineJournalingRuleEditUi newJournalingRule);

        Task Update(int itemId, ExchangeOnlineJournalingRuleEditUi updatedJournalingRule);

        Task Delete(int itemId, string id);
    }
}

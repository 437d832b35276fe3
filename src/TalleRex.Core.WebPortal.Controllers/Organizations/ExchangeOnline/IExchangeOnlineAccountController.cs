namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineAccountController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineAccountController
    {
        Task<EOAccount[]> GetAccounts(int orgItemId, EOAccountOptions options);

        Task<EOAccount> GetAccount(int orgItemId, string identity);
    }
}

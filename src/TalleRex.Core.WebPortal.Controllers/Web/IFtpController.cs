namespace TalleRex.Core.WebPortal.Controllers.Web
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Web;

    /// <summary>
    /// Actions of the WebPortal server's FtpController, called by the client through its proxy.
    /// </summary>
    public interface IFtpController
    {
        Task<FtpAccountUi> GetFtpAccount(int accountId);

        Task<FtpAccountUi[]> GetFtpAccounts(int packageId, bool recursive);

        Task<TablePagedDataUi<FtpAccountUi>> GetFtpAccountsPagedList(int packageId, TableSearchPagedFilter filter, bool recursive);

        Task<bool[]> GetFtpAccountsIsEnabledList(string[] accountNames, int serviceId);

        Task AddFtpAccount(FtpAccountUi ftpAccount);

        Task UpdateFtpAccount(FtpAccountUi ftpAccount);

        Task DeleteFtpAccount(int accountId);

        Task DetachFtpAccount(int accountId);
    }
}

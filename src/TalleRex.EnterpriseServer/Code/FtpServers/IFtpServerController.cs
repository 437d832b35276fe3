using System.Data;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.EnterpriseServer.Code.FtpServers;

/// <summary>
/// Service that esFtpServersController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IFtpServerController
{
    FtpSite[] GetFtpSites(int serviceId);

    DataSet GetRawFtpAccountsPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);

    List<FtpAccount> GetFtpAccounts(int packageId, bool recursive);

    int GetFtpAccountsCount(int packageId);

    FtpAccount GetFtpAccount(int itemId);

    Task<bool[]> GetFtpAccountsIsEnabledList(string[] accountNames, int packageId);

    int AddFtpAccount(FtpAccount item);

    int UpdateFtpAccount(FtpAccount item);

    int DeleteFtpAccount(int itemId);
}

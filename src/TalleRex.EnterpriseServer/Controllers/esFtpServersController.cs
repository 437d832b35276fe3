using System.Data;
using TalleRex.EnterpriseServer.Code.FtpServers;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esFtpServers: holds the services that esFtpServers hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esFtpServersController
{
    private readonly IFtpServerController _ftpServerController;

    public esFtpServersController(IFtpServerController ftpServerController)
    {
        _ftpServerController = ftpServerController;
    }

    public FtpSite[] GetFtpSites(int serviceId) => _ftpServerController.GetFtpSites(serviceId);

    public DataSet GetRawFtpAccountsPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _ftpServerController.GetRawFtpAccountsPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public List<FtpAccount> GetFtpAccounts(int packageId, bool recursive) => _ftpServerController.GetFtpAccounts(packageId, recursive);

    public int GetFtpAccountsCount(int packageId) => _ftpServerController.GetFtpAccountsCount(packageId);

    public FtpAccount GetFtpAccount(int itemId) => _ftpServerController.GetFtpAccount(itemId);

    public Task<bool[]> GetFtpAccountsIsEnabledList(string[] accountNames, int packageId) => _ftpServerController.GetFtpAccountsIsEnabledList(accountNames, packageId);

    public int AddFtpAccount(FtpAccount item) => _ftpServerController.AddFtpAccount(item);

    public int UpdateFtpAccount(FtpAccount item) => _ftpServerController.UpdateFtpAccount(item);

    public int DeleteFtpAccount(int itemId) => _ftpServerController.DeleteFtpAccount(itemId);
}

using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.Tests.CoreServer;

/// <summary>An FTP server provider that records each call and answers what the test set for it.</summary>
public class RecordingFtpServer : RecordingProvider, IFtpServer
{
	public void ChangeSiteState(string siteId, ServerState state) => Record(nameof(ChangeSiteState), siteId, state);
	public ServerState GetSiteState(string siteId) => Answer<ServerState>(nameof(GetSiteState), siteId);
	public bool SiteExists(string siteId) => Answer<bool>(nameof(SiteExists), siteId);
	public FtpSite[] GetSites() => Answer<FtpSite[]>(nameof(GetSites));
	public FtpSite GetSite(string siteId) => Answer<FtpSite>(nameof(GetSite), siteId);
	public string CreateSite(FtpSite site) => Answer<string>(nameof(CreateSite), site);
	public void UpdateSite(FtpSite site) => Record(nameof(UpdateSite), site);
	public void DeleteSite(string siteId) => Record(nameof(DeleteSite), siteId);
	public bool AccountExists(string accountName) => Answer<bool>(nameof(AccountExists), accountName);
	public FtpAccount[] GetAccounts() => Answer<FtpAccount[]>(nameof(GetAccounts));
	public FtpAccount GetAccount(string accountName) => Answer<FtpAccount>(nameof(GetAccount), accountName);
	public void CreateAccount(FtpAccount account) => Record(nameof(CreateAccount), account);
	public void UpdateAccount(FtpAccount account) => Record(nameof(UpdateAccount), account);
	public void DisableAccount(FtpAccount account) => Record(nameof(DisableAccount), account);
	public void DeleteAccount(string accountName) => Record(nameof(DeleteAccount), accountName);
	public bool[] GetAccountsIsEnabledList(string[] accountNames) => Answer<bool[]>(nameof(GetAccountsIsEnabledList), accountNames);
}

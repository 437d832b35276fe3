using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.FTP;

/// <summary>
/// An FTP server: its sites (keyed by site id) and its accounts (keyed by account name), as
/// Core.Server's FTPServer routes run them.
/// </summary>
public interface IFtpServer
{
    void ChangeSiteState(string siteId, ServerState state);

    ServerState GetSiteState(string siteId);

    bool SiteExists(string siteId);

    FtpSite[] GetSites();

    FtpSite GetSite(string siteId);

    /// <summary>Creates the site and returns the id the server gave it.</summary>
    string CreateSite(FtpSite site);

    void UpdateSite(FtpSite site);

    void DeleteSite(string siteId);

    bool AccountExists(string accountName);

    FtpAccount[] GetAccounts();

    FtpAccount GetAccount(string accountName);

    void CreateAccount(FtpAccount account);

    void UpdateAccount(FtpAccount account);

    void DisableAccount(FtpAccount account);

    void DeleteAccount(string accountName);

    /// <summary>One flag per name of accountNames, in their order: whether that account is enabled.</summary>
    bool[] GetAccountsIsEnabledList(string[] accountNames);
}

namespace TalleRex.Providers.Base.Web;

/// <summary>
/// What a WordPress install sets up: the MySQL database and user it creates or reuses, and the
/// PHP executable and rewrite rules of the site.
/// </summary>
public class WordpressInstallSettings
{
    public int PackageId { get; set; }
    public string MySqlRootPassword { get; set; }
    public int MySqlHostServiceId { get; set; }
    public bool InstallMySqlDatabase { get; set; }
    public string MySqlDatabase { get; set; }
    public int MySqlDatabaseId { get; set; }
    public int MySqlUserId { get; set; }
    public bool InstallMySqlUser { get; set; }
    public string MySqlUserName { get; set; }
    public string MySqlPassword { get; set; }
    public string MySqlConfirmPassword { get; set; }
    public string MySqlHost { get; set; }
    public string PhpExePath { get; set; }
    public string WordpressUrlRewriteRules { get; set; }
}

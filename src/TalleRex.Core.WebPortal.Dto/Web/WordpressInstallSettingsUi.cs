/*
 * Carries WordPress install options: the MySQL host service, root password and resource group,
 * flags for new or existing database and user with their ids, user credentials and host, a PHP
 * executable path and rewrite rules. Ids and flags are plain ints and bools, so unset ones read as
 * 0 and false.
 */
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WordpressInstallSettingsUi
	{
		public int PackageId { get; set; }
		// mysql
		public string MySqlRootPassword { get; set; }
		public int MySqlHostServiceId { get; set; }
		public ResourceGroupsUi? MySqlResourceGroup { get; set; }
		// mysql db
		public bool InstallMySqlDatabase { get; set; }
		public string? MySqlDatabase { get; set; }
		public int MySqlDatabaseId { get; set; }
		// mysql user
		public int MySqlUserId { get; set; }
		public bool InstallMySqlUser { get; set; }
		public string MySqlUserName { get; set; }
		public string MySqlPassword { get; set; }
		public string MySqlConfirmPassword { get; set; }
		public string MySqlHost { get; set; }
		// php installation
		public string? PhpExePath { get; set; }
		// wordpress installation
		public string? WordpressUrlRewriteRules { get; set; }
	}
}

using System.Data.Common;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The connection string WindowsAgentSettings/GetVeeamConnectionString hands the agent.</summary>
public class VeeamConnectionStringTests
{
	[Fact]
	public void Trusted_MsSql_UsesWindowsAuthentication_WithoutCredentials()
	{
		var s = new DeviceSettings { VeeamServer = "veeam-db", VeeamDb = "VeeamBackup", VeeamTrusted = true, VeeamLogin = "sa", VeeamPass = "p" };

		var parsed = new DbConnectionStringBuilder { ConnectionString = s.GetVeeamConnectionString() };

		Assert.Equal(("veeam-db", "VeeamBackup", "True"), (parsed["Data Source"], parsed["Initial Catalog"], parsed["Integrated Security"]));
		Assert.False(parsed.ContainsKey("Password") || parsed.ContainsKey("User ID"));
	}

	[Fact]
	public void PostgreSql_WithLogin_KeepsAPasswordWithASemicolonWhole()
	{
		var s = new DeviceSettings { VeeamDatabaseType = VeeamDatabaseType.PostgreSql, VeeamServer = "pg", VeeamDb = "VeeamBackup", VeeamLogin = "veeam", VeeamPass = "a;b" };

		var parsed = new DbConnectionStringBuilder { ConnectionString = s.GetVeeamConnectionString() };

		Assert.Equal(("pg", "veeam", "a;b"), (parsed["Host"], parsed["Username"], parsed["Password"]));
	}
}

using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Tests.WebPortalServer;

public class HelperTests
{
	private class Row
	{
		[FilterColumnName("asset_name")]
		public string Name { get; set; }

		public int Id { get; set; }
	}

	[Fact]
	public void Week_runs_Monday_to_Sunday()
	{
		var sunday = new DateTime(2026, 3, 15, 14, 0, 0, DateTimeKind.Utc);

		Assert.Equal(new DateTime(2026, 3, 9), sunday.MondayStart().DateTime);
		Assert.Equal(new DateTime(2026, 3, 16).AddTicks(-1), sunday.SundayEnd().DateTime);
	}

	[Fact]
	public void Order_columns_map_to_their_db_names_and_keep_the_direction()
	{
		Assert.Equal("asset_name desc", "Name desc".MapOrderToDb<Row>());
		Assert.Equal("asset_name;Id", new[] { "Name", "Id" }.MapPropertyToDb<Row>());
		Assert.Throws<InvalidOperationException>(() => "Missing".MapOrderToDb<Row>());
	}

	[Fact]
	public void Token_vault_gives_the_password_only_to_the_signed_in_user_it_was_set_for()
	{
		var context = new DefaultHttpContext();
		var vault = new CurrentUserTokenVault(new HttpContextAccessor { HttpContext = context }, new MemoryCache(new MemoryCacheOptions()));
		vault.SetPassword("alice", "pw");

		Assert.Null(vault.GetPassword());

		context.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, "alice")], "Cookies"));
		Assert.Equal("pw", vault.GetPassword());
	}

	[Fact]
	public void Device_external_address_is_read_by_version_and_missing_system_info_reads_as_none()
	{
		var v4 = new DeviceInfoHelper("{\"SystemInfo\":{\"Ip\":{\"ExternalIp\":\" 203.0.113.5 \"}}}");
		var v6 = new DeviceInfoHelper("{\"SystemInfo\":{\"Ip\":{\"ExternalIp\":\"2001:db8::1\"}}}");

		Assert.Equal("203.0.113.5", v4.GetExternalIpAddress());
		Assert.Null(v4.GetExternalIpAddress(DevicePropertyFilter.ExternalIpV6));
		Assert.Null(v6.GetExternalIpAddress());
		Assert.Equal("2001:db8::1", v6.GetExternalIpAddress(DevicePropertyFilter.ExternalIpV6));
		Assert.Null(new DeviceInfoHelper("{\"SystemInfo\":null}").GetExternalIpAddress());
	}
}

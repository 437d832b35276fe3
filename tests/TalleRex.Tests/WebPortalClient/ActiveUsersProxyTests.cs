using System.Net;
using Newtonsoft.Json.Linq;
using TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The ActiveUsers proxies of part 053: what they send to the server's ActiveUsers/SharedControls routes.</summary>
public class ActiveUsersProxyTests
{
	[Fact]
	public async Task ImportAdUsers_PostsTheSelectionWithTheServersParameterNames()
	{
		var server = new FakeServer(HttpStatusCode.OK, "{}");

		await new ExchangeImportProxy(server, new TestNavigation())
			.ImportAdUsers(3, [new DirectoryEntryForImportUi { AccountName = "ann" }], 5, 7);

		var request = Assert.Single(server.Requests);
		Assert.Equal("http://portal.test/api/Organizations/Organization/ActiveUsers/SharedControls/ExchangeImport/ImportAdUsers", request.RequestUri!.ToString());
		var body = JObject.Parse(server.Body!);
		Assert.Equal(3, (int)body["orgItemId"]!);
		Assert.Equal("ann", (string?)body["accounts"]![0]!["AccountName"]);
		Assert.Equal(5, (int)body["locationId"]!);
		Assert.Equal(7, (int)body["serviceLevelId"]!);
	}
}

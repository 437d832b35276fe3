using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The public search result download: a link is given only for a known result, built on the address
/// the caller used with its values escaped, and the download streams chunk after chunk, asked by the
/// caller's address, until a chunk comes back short.
/// </summary>
public class EDiscoverySearchPublicControllerTests
{
	[Fact]
	public async Task The_link_is_escaped_on_the_callers_address_and_the_download_reads_until_a_short_chunk()
	{
		const int chunk = 5000000;
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetEDiscoverySearchResultFileName"] = args => (string)args[0] == "a&b" ? "result 1.pst" : null;
		fakes.Table["GetEDiscoverySearchResultChunk"] = args => new byte[(long)args[2] == 0 ? chunk : 3];
		var context = Request();
		context.Request.Scheme = "https";
		context.Request.Host = new HostString("portal.test:8443");
		context.Connection.RemoteIpAddress = IPAddress.Parse("::ffff:203.0.113.7");
		context.Response.Body = new MemoryStream();
		var controller = new EDiscoverySearchPublicController(fakes.Provider, null!) { ControllerContext = new ControllerContext { HttpContext = context } };

		// A known code: the link back to this host, code and name escaped; an unknown one gives no link.
		Assert.Equal("https://portal.test:8443/api/Organizations/Organization/EDiscoverySearchPublic/DownloadResult?linkCode=a%26b&fileName=result%201.pst",
			(await controller.GetDownloadUri("a&b")).AbsoluteUri);
		Assert.Null(await controller.GetDownloadUri("other"));

		// A full chunk, then a short one ends it; each asked from the caller's IPv4 address at the next offset.
		await controller.DownloadResult("a&b", "result.pst");
		var asked = fakes.Calls.Where(c => c.Name == "GetEDiscoverySearchResultChunk").ToList();
		Assert.Equal([0L, (long)chunk], asked.Select(c => (long)c.Args[2]));
		Assert.All(asked, c => Assert.Equal("203.0.113.7", c.Args[1]));
		Assert.Equal(chunk + 3, context.Response.Body.Length);
		Assert.Equal("attachment; filename=result.pst", context.Response.Headers.ContentDisposition.ToString());
	}
}

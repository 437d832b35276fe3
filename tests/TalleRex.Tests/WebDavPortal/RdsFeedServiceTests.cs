using System.Security.Cryptography;
using System.Text;
using System.Web;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.Providers.Base.DNS;
using TalleRex.Tests.Providers;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>Answers a TXT lookup of one name with a SPF record and the given text; other names have no records.</summary>
internal sealed class TxtResolver(string name, string text) : IExternalDnsResolver
{
	public Task<ExternalDnsLookupResult> LookupDnsRecords(int itemId, string recordName, DnsRecordType recordType) =>
		Task.FromResult(new ExternalDnsLookupResult
		{
			Records = recordName == name && recordType == DnsRecordType.TXT
				? [new DnsRecord { RecordType = DnsRecordType.TXT, RecordData = "v=spf1 -all" }, new DnsRecord { RecordType = DnsRecordType.TXT, RecordData = text }]
				: []
		});

	public Task<DnssecStatusResult> GetDnssecStatus(int itemId, string domain) => Task.FromResult(new DnssecStatusResult());

	/// <summary>No registry knows the domain.</summary>
	public Task<DomainWhoisInfo> LookupWhois(int itemId, string domain) => Task.FromResult(new DomainWhoisInfo());
}

/// <summary>The WebDAV portal's remote app list: feed found by the login's _msradc TXT record, read, cached.</summary>
public class RdsFeedServiceTests
{
	private static (int, string, string) Reply(LoopbackHost.Request request, string feedXml) => request.PathAndQuery.Split('?')[0] switch
	{
		"/RDWeb/TalleRexFeedLogin/WebDavWebFeedLogin.aspx" => (200, " cookie-1 ", "text/plain"),
		"/RDWeb/Feed/webfeed.aspx" => (200, feedXml, "text/xml"),
		"/RDWeb/Pages/word.rdp" => (200, "full address:s:rds", "text/plain"),
		"/RDWeb/Pages/word48.png" => (200, "PNG", "image/png"),
		_ => (404, "", "text/plain")
	};

	[Fact]
	public async Task Apps_ComeFromTheFeedOfTheLoginsDomain_ThenFromTheCache_TrimmedByTheClientsHashes()
	{
		var feedXml = "";
		using var host = new LoopbackHost(request => Reply(request, feedXml));
		feedXml = $"""
			<ResourceCollection xmlns="http://schemas.microsoft.com/ts/2007/05/tswf"><Publisher><Resources>
			<Resource Title="Word"><Icons><Icon32 FileURL="/RDWeb/Pages/word32.png"/><Icon48 FileURL="/RDWeb/Pages/word48.png"/></Icons>
			<HostingTerminalServers><HostingTerminalServer><ResourceFile URL="/RDWeb/Pages/word.rdp"/></HostingTerminalServer></HostingTerminalServers></Resource>
			</Resources></Publisher></ResourceCollection>
			""";
		var service = new RdsFeedService(new TxtResolver("_msradc.example.com", host.Url + "RDWeb/Feed/"));
		var cache = new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions()));
		string? storedHash = null;

		var first = await service.GetUserRemoteAppsFromFeedAsync(5, "ann@example.com", (_, hash) => storedHash = hash, cache);

		var app = Assert.Single(first.Apps);
		Assert.Equal(("Word", "full address:s:rds", Convert.ToBase64String(Encoding.UTF8.GetBytes("PNG"))), (app.DisplayName, app.RdpFileContent, app.IconContentsBase64));
		var token = HttpUtility.ParseQueryString(new Uri(new Uri(host.Url), host.Requests[0].PathAndQuery).Query)["token"]!;
		Assert.Equal(Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(token))), storedHash);

		var requests = host.Requests.Count;
		var second = await service.GetUserRemoteAppsFromFeedAsync(5, "ann@example.com", (_, _) => { }, cache,
			new GetUserRemoteAppsRequest { RdpHashes = new() { ["Word"] = app.RdpHash!.ToUpperInvariant() } });

		Assert.Equal(requests, host.Requests.Count);
		var trimmed = Assert.Single(second.Apps);
		Assert.Equal((null, app.RdpHash, app.IconContentsBase64), (trimmed.RdpFileContent, trimmed.RdpHash, trimmed.IconContentsBase64));
	}

	[Fact]
	public async Task NoFeedRecord_GivesNoApps_AndNoToken()
	{
		var called = false;
		var result = await new RdsFeedService(new TxtResolver("_msradc.other.com", "https://rds.other.com/RDWeb/Feed"))
			.GetUserRemoteAppsFromFeedAsync(5, "ann@example.com", (_, _) => called = true,
				new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions())));

		Assert.Empty(result.Apps);
		Assert.False(called);
	}
}

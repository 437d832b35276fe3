using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Menu;
using DnsRecordsPage = TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A domain's DNS records page (part 052) with its records grid: it lists the zone records that the domain's DNS
/// controller gives for the domain of its address.</summary>
public class DnsRecordsPageTests
{
	[Fact]
	public async Task Lists_the_records_of_the_domains_zone()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) => name == nameof(IDomainController.GetDomain)
			? Task.FromResult<DomainUi?>(new DomainUi { Id = 4, Name = "contoso.test" })
			: throw new InvalidOperationException(name)).Controller);
		var (dns, fake) = ControllerFake.Create<IDomainDnsController>((name, _) => name == nameof(IDomainDnsController.GetDnsZoneRecords)
			? Task.FromResult(new[]
			{
				new DnsRecordUi { RecordName = "www", RecordType = DnsRecordType.A, RecordData = "192.0.2.10", TimeToLive = 3600 },
				new DnsRecordUi { RecordName = "", RecordType = DnsRecordType.MX, RecordData = "mail.contoso.test", MxPriority = 10, TimeToLive = 3600 },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(dns);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<CloudflareNameserverBanner>();
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/domains/dns-records?id=4");

		var cut = context.Render<DnsRecordsPage>();

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".dns-records-grid tbody tr").Count));
		Assert.Contains("contoso.test", cut.Find(".dr-header-info p").TextContent);
		var rows = cut.FindAll(".dns-records-grid tbody tr").Select(r => r.TextContent).ToArray();
		Assert.Contains(rows, r => r.Contains("www") && r.Contains("192.0.2.10"));
		Assert.Contains(rows, r => r.Contains("10 mail.contoso.test"));
		Assert.Equal(4, (int)fake.Calls.First(c => c.Name == nameof(IDomainDnsController.GetDnsZoneRecords)).Args[0]!);
	}
}

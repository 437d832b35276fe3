using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Server;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A domain's DNS record dialog (053): an A record whose data is no IPv4 address is not sent, a
/// record's data is sent trimmed and without its double quotes, and deleting an edited record deletes it by the
/// name and data it was opened with.</summary>
public class EditRecordDialogTests
{
	[Fact]
	public async Task AnARecordNeedsAnIpv4Address_AndDataIsSentWithoutQuotes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (dns, fake) = ControllerFake.Create<IDomainDnsController>((name, _) =>
			name == nameof(IDomainDnsController.AddDnsZoneRecord) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(dns);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) =>
			name == nameof(IDomainController.GetDomain) ? Task.FromResult<DomainUi?>(new DomainUi { Name = "example.com" }) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) =>
			name == nameof(IPackageController.GetPackageServiceProvider) ? Task.FromResult(new ProviderInfoUi { EditorControl = "MSDNS" }) : throw new InvalidOperationException(name)).Controller);
		var cut = context.Render<EditRecordDialog>(p => p.Add(x => x.DomainId, 5).Add(x => x.PackageId, 2));

		await cut.InvokeAsync(() => cut.Instance.ShowAsync(5));
		cut.Find(".dns-record-name-input input").Change("www");
		cut.FindAll(".dns-record-form-fields input.form-control").First(i => i.Closest(".dns-record-name-input") == null).Change("300.1.2.3");
		cut.Find("form").Submit();
		Assert.Empty(fake.Calls);
		Assert.Contains("IpValidationError", cut.Markup);

		await cut.InvokeAsync(() => cut.Instance.ShowAddPrefilledAsync(5, new DnsRecordUi { RecordType = DnsRecordType.TXT, RecordName = "mail", RecordData = " \"v=spf1 -all\" " }));
		cut.Find("form").Submit();
		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		var sent = (DnsRecordUi)fake.Calls[0].Args[1]!;
		Assert.Equal((5, DnsRecordType.TXT, "mail", "v=spf1 -all"), ((int)fake.Calls[0].Args[0]!, sent.RecordType, sent.RecordName, sent.RecordData));
	}

	[Fact]
	public async Task DeletingAnEditedRecord_DeletesTheRecordAsItWasOpened()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (dns, fake) = ControllerFake.Create<IDomainDnsController>((name, _) =>
			name == nameof(IDomainDnsController.DeleteDnsZoneRecord) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(dns);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) =>
			name == nameof(IDomainController.GetDomain) ? Task.FromResult<DomainUi?>(new DomainUi { Name = "example.com" }) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) =>
			name == nameof(IPackageController.GetPackageServiceProvider) ? Task.FromResult(new ProviderInfoUi { EditorControl = "MSDNS" }) : throw new InvalidOperationException(name)).Controller);
		var cut = context.Render<EditRecordDialog>(p => p.Add(x => x.DomainId, 5).Add(x => x.PackageId, 2));

		await cut.InvokeAsync(() => cut.Instance.ShowAsync(5, new DnsRecordUi { RecordType = DnsRecordType.A, RecordName = "www", RecordData = "1.2.3.4" }));
		cut.Find(".dns-record-name-input input").Change("web");
		cut.FindAll(".dns-record-form-fields input.form-control").First(i => i.Closest(".dns-record-name-input") == null).Change("5.6.7.8");
		await cut.Find(".dns-record-delete-button").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		Assert.Equal([5, "www", DnsRecordType.A, "1.2.3.4"], fake.Calls[0].Args);
	}
}

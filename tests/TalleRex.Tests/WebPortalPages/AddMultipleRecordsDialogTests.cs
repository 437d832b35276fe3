using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A domain's dialog for adding several DNS records: when the zone can't be read during a save, the error is
/// shown and the dialog's buttons work again.</summary>
public class AddMultipleRecordsDialogTests
{
	[Fact]
	public async Task AFailedZoneRead_ShowsAnErrorAndEnablesTheButtonsAgain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (dns, fake) = ControllerFake.Create<IDomainDnsController>((name, _) => name == nameof(IDomainDnsController.GetDnsZoneRecords)
			? Task.FromException<DnsRecordUi[]>(new InvalidOperationException("unreachable"))
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(dns);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) =>
			name == nameof(IDomainController.GetDomain) ? Task.FromResult<DomainUi?>(new DomainUi { Name = "contoso.test" }) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => throw new InvalidOperationException(name)).Controller);
		var cut = context.Render<AddMultipleRecordsDialog>(p => p.Add(x => x.DomainId, 4).Add(x => x.IsImportMode, false));

		await cut.InvokeAsync(() => cut.Instance.OpenWithRecordsAsync([new DnsRecordUi { RecordType = DnsRecordType.A, RecordName = "www", RecordData = "192.0.2.10" }]));
		await cut.Find(".dmd-footer button[type=submit]").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		Assert.Equal(4, (int)fake.Calls.Single().Args[0]!);
		cut.WaitForAssertion(() => Assert.All(cut.FindAll(".dmd-footer button"), b => Assert.False(b.HasAttribute("disabled"))));
	}
}

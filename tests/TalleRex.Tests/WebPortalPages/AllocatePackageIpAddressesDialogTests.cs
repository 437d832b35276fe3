using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Components;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.IpAddress;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The web sites' IP address allocation dialog (053): the number of random addresses is capped by the smaller
/// of the free addresses and the space's remaining quota; a larger number warns and allocates nothing.</summary>
public class AllocatePackageIpAddressesDialogTests
{
	[Fact]
	public async Task MoreAddressesThanTheQuotaLeaves_AreRefused()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IPackageIpAddressesController>((name, _) => name switch
		{
			nameof(IPackageIpAddressesController.GetUnallocatedIpAddresses) => Task.FromResult(new[]
			{
				new IpAddressDdlModelUi { AddressId = "1", ExternalIp = "10.0.0.1" },
				new IpAddressDdlModelUi { AddressId = "2", ExternalIp = "10.0.0.2" },
				new IpAddressDdlModelUi { AddressId = "3", ExternalIp = "10.0.0.3" },
			}),
			nameof(IPackageIpAddressesController.GetUnallocatedIpAddressesStats) => Task.FromResult(new QuotaStatsUi { QuotaAvailable = 2 }),
			nameof(IPackageIpAddressesController.AllocateWebsiteIpAddresses) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<AllocatePackageIpAddressesModalDialog>(p => p.Add(x => x.PackageId, 2).Add(x => x.Pool, IPAddressPoolUi.WebSites));
		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("input[type=number]")));

		cut.Find("input[type=number]").Change("3");
		AddButton(cut).Click();
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "warning");
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IPackageIpAddressesController.AllocateWebsiteIpAddresses));

		cut.Find("input[type=number]").Change("2");
		AddButton(cut).Click();
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageIpAddressesController.AllocateWebsiteIpAddresses)));
		var model = (AllocateWebsiteIpAddressesUi)fake.Calls.Last().Args[0]!;
		Assert.Equal(2, model.AmountOfRandomAddresses);
		Assert.Equal(IPAddressPoolUi.WebSites, model.Pool);
	}

	private static AngleSharp.Dom.IElement AddButton(IRenderedComponent<AllocatePackageIpAddressesModalDialog> cut) =>
		cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("Button_Add"));
}

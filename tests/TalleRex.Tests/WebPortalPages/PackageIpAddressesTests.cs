using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A space's IP addresses (053): Deallocate stays disabled until rows are ticked, and after the confirm it
/// releases exactly the ticked addresses of the shown space.</summary>
public class PackageIpAddressesTests
{
	[Fact]
	public async Task Deallocate_ReleasesTheTickedAddressesOfTheSpace()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 7 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) =>
			name == nameof(IUsersController.GetUserInfo) ? Task.FromResult(new UserUi { UserId = 7, Role = UserRoleUi.Reseller }) : throw new InvalidOperationException(name)).Controller);
		var (addresses, fake) = ControllerFake.Create<IPackageIpAddressesController>((name, _) => name switch
		{
			nameof(IPackageIpAddressesController.GetPackageIPAddresses) => Task.FromResult(new[]
			{
				new PackageIPAddressUi { PackageAddressID = 31, ExternalIP = "10.0.0.1", PackageId = 2, PackageName = "space-2" },
				new PackageIPAddressUi { PackageAddressID = 32, ExternalIP = "10.0.0.2", PackageId = 2, PackageName = "space-2" },
			}),
			nameof(IPackageIpAddressesController.DeallocatePackageIPAddresses) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(addresses);

		var cut = context.Render<PackageIpAddresses>(p => p.Add(x => x.PackageId, 2).Add(x => x.Pool, IPAddressPoolUi.WebSites).Add(x => x.AllowDeallocate, true));
		cut.WaitForAssertion(() => Assert.Contains("10.0.0.2", cut.Markup));
		Assert.True(DeallocateButton(cut).HasAttribute("disabled"));

		await cut.FindAll("tr").First(r => r.TextContent.Contains("10.0.0.2")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		cut.WaitForAssertion(() => Assert.False(DeallocateButton(cut).HasAttribute("disabled")));
		await DeallocateButton(cut).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageIpAddressesController.DeallocatePackageIPAddresses)));
		var call = fake.Calls.Single(c => c.Name == nameof(IPackageIpAddressesController.DeallocatePackageIPAddresses));
		Assert.Equal(2, call.Args[0]);
		Assert.Equal([32], (int[])call.Args[1]!);
	}

	private static AngleSharp.Dom.IElement DeallocateButton(IRenderedComponent<PackageIpAddresses> cut) =>
		cut.FindAll("button").First(b => b.TextContent.Contains("Button_Deallocate"));
}

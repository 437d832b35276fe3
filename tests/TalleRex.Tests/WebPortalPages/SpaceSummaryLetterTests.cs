using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The space summary letter page (part 052): the letter is the one of the space owner, can be sent only to
/// an address with "@", and goes out for the space with both addresses trimmed (a missing copy address as empty);
/// a space that is not found sends the user to the space home.</summary>
public class SpaceSummaryLetterTests
{
	[Fact]
	public async Task TheOwnersLetterIsSentWithTrimmedAddresses()
	{
		await using var context = new BunitContext();
		var (fake, _) = Setup(context, new PackageDetailsUi { UserId = 5 });

		var cut = context.Render<SpaceSummaryLetter>();
		cut.WaitForAssertion(() => cut.Find("form"));
		Assert.Equal(new object?[] { 5 }, fake.Calls.Single(c => c.Name == nameof(IPackageController.GetPackageSummaryLetter)).Args);
		Assert.True(cut.Find("button[type=submit]").HasAttribute("disabled"));
		cut.FindAll("input")[0].Change("  bob@contoso.test ");
		Assert.False(cut.Find("button[type=submit]").HasAttribute("disabled"));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageController.SendPackageSummaryLetter)));
		Assert.Equal(new object?[] { 3, "bob@contoso.test", "" }, fake.Calls.Single(c => c.Name == nameof(IPackageController.SendPackageSummaryLetter)).Args);
	}

	[Fact]
	public async Task AMissingSpaceLeadsToTheSpaceHome()
	{
		await using var context = new BunitContext();
		var (fake, navigation) = Setup(context, null);

		context.Render<SpaceSummaryLetter>();

		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IPackageController.GetPackageSummaryLetter));
		Assert.EndsWith("redirect-to?redirectUrl=" + Uri.EscapeDataString(UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: 3)), navigation.Uri);
	}

	private static (ControllerFake Fake, NavigationManager Navigation) Setup(BunitContext context, PackageDetailsUi? package)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (packages, fake) = ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetPackage) => Task.FromResult(package),
			nameof(IPackageController.GetPackageSummaryLetter) => Task.FromResult(new SpaceSummaryLetterUi()),
			nameof(IPackageController.GetEvaluatedPackageTemplateBody) => Task.FromResult("<p>Space</p>"),
			nameof(IPackageController.SendPackageSummaryLetter) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(packages);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("/account/space-statistics/summary-letter?packageId=3");
		return (fake, navigation);
	}
}

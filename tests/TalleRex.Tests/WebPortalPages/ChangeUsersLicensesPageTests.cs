using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The change users' licences page (part 014): a user is not offered to add the offer they already hold,
/// the last seat of an offer taken for one user is no longer offered to the others, and Apply sends one
/// "item|account|current|new|remove" action per change, then returns to the users list.</summary>
public class ChangeUsersLicensesPageTests
{
	[Fact]
	public async Task TakingTheLastSeat_HidesTheOfferFromOthers_AndApplySendsTheAddition()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (licenses, fake) = ControllerFake.Create<IChangeO365LicensesController>((name, args) => name switch
		{
			nameof(IChangeO365LicensesController.GetOffersQuotas) => Task.FromResult(new List<QuotaValueInfoUi>
			{
				new() { QuotaName = "O365.E3", MosQuotaNamePrefix = "O365.", QuotaDescription = "E3, seats", QuotaAllocatedValue = 10, QuotaUsedValue = 1 },
				new() { QuotaName = "O365.E5", MosQuotaNamePrefix = "O365.", QuotaDescription = "E5, seats", QuotaAllocatedValue = 1, QuotaUsedValue = 0 },
			}),
			nameof(IChangeO365LicensesController.GetOffersSubscriptions) => Task.FromResult(new List<MosSubscriptionUi>()),
			nameof(IChangeO365LicensesController.GetUsersLicenses) => Task.FromResult(new List<O365UserLicenseUi>
			{
				new() { AccountId = 7, OfferId = "E3", Name = "E3" },
				new() { AccountId = 8 },
			}),
			nameof(IChangeO365LicensesController.GetExchangeAccount) => Task.FromResult(new ExchangeAccountUi { DisplayName = $"user {args[1]}" }),
			nameof(IChangeO365LicensesController.GetOffersForChange) => Task.FromResult(new List<O365OfferUi>()),
			nameof(IChangeO365LicensesController.ApplyChanges) => Task.FromResult(1),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(licenses);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/organizations/organization/active-users/change-users-licenses?orgItemId=12&packageId=2&accountIds=7,8");

		var cut = context.Render<ChangeUsersLicenses>();
		cut.WaitForAssertion(() => Assert.Contains("user 8", cut.Markup));
		IReadOnlyList<IRenderedComponent<DropdownSelector<string>>> Lines() => cut.FindComponents<DropdownSelector<string>>();
		string[] Offers(IRenderedComponent<DropdownSelector<string>> line) => line.Instance.Items.Select(i => i.Key).Where(k => k != "").ToArray();
		Assert.Equal(["E5"], Offers(Lines()[1]));
		Assert.Equal(["E3", "E5"], Offers(Lines()[^1]));

		await cut.InvokeAsync(() => Lines()[1].Instance.SelectedValueChanged.InvokeAsync("E5"));
		Assert.Equal(["E3"], Offers(Lines()[^1]));
		await cut.FindAll("button").First(b => b.TextContent.Contains("Apply Changes")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IChangeO365LicensesController.ApplyChanges)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IChangeO365LicensesController.ApplyChanges)).Args;
		Assert.Equal(12, (int)sent[0]!);
		Assert.Equal(["12|7||E5|False"], (string[])sent[1]!);
		Assert.Contains("packageId=2", navigation.Uri);
		Assert.DoesNotContain("change-users-licenses", navigation.Uri);
	}
}

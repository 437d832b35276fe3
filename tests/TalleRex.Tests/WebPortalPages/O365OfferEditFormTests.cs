using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365.Components;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 offer form (016): an offer opened by its id is updated, not added, with every price
/// stamped with the offer's id, and only then are its upgrade references and service-level upgrades (as loaded)
/// written, before the list is told.</summary>
public class O365OfferEditFormTests
{
	[Fact]
	public async Task AnExistingOfferIsUpdated_ThenItsReferencesAreWritten()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var offer = new O365OfferEditUi
		{
			OfferId = "offer-1", DisplayName = "Basic", OfferUrl = "https://offers.test/1",
			Prices = [new O365OfferPriceUi { Currency = "EUR" }, new O365OfferPriceUi { Currency = "USD" }]
		};
		var (shared, fake) = ControllerFake.Create<IMicrosoftOnlineSharedController>((name, _) => name switch
		{
			nameof(IMicrosoftOnlineSharedController.GetO365Offers) => Task.FromResult(new TablePagedDataUi<O365OfferRow>
			{
				Data = [new O365OfferRow { OfferId = "offer-1", DisplayName = "Basic" }, new O365OfferRow { OfferId = "offer-2", DisplayName = "Premium" }]
			}),
			nameof(IMicrosoftOnlineSharedController.GetOfferReferences) => Task.FromResult(new[] { new O365OfferReferenceUi { OfferId = "offer-2" } }),
			nameof(IMicrosoftOnlineSharedController.GetServiceLevelOfferUpgrades) => Task.FromResult(Array.Empty<O365OfferReferenceUi>()),
			nameof(IMicrosoftOnlineSharedController.GetHostingPlansForO365Offer) => Task.FromResult(new[] { new HostingPlanInfoUi { PlanId = 3, PlanName = "Office plan", IsAddon = true } }),
			nameof(IMicrosoftOnlineSharedController.GetO365OfferByIdWithPrices) => Task.FromResult(offer),
			nameof(IMicrosoftOnlineSharedController.GetAllO365ResourceGroups) => Task.FromResult(Array.Empty<O365ResourceGroupUi>()),
			nameof(IMicrosoftOnlineSharedController.UpdateO365Offer) or nameof(IMicrosoftOnlineSharedController.AddOfferReferences)
				or nameof(IMicrosoftOnlineSharedController.AddServiceLevelOfferUpgrades) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(shared);
		context.ComponentFactories.AddStub<O365PricesEditorControl>();
		context.ComponentFactories.AddStub<OfferResourceGroupsEditor>();
		int saved = 0;

		var cut = context.Render<OfferEditForm>(p => p.Add(x => x.OfferSaved, () => saved++));
		await cut.InvokeAsync(() => cut.Instance.Open("offer-1"));
		cut.WaitForAssertion(() => Assert.Contains("Office plan (Add-On)", cut.Markup));
		cut.Find(".modal-footer button").Click();

		cut.WaitForAssertion(() => Assert.Equal(1, saved));
		var writes = fake.Calls.SkipWhile(c => !c.Name.StartsWith("Update") && !c.Name.StartsWith("Add")).ToList();
		Assert.Equal([nameof(IMicrosoftOnlineSharedController.UpdateO365Offer), nameof(IMicrosoftOnlineSharedController.AddOfferReferences),
			nameof(IMicrosoftOnlineSharedController.AddServiceLevelOfferUpgrades)], writes.Select(c => c.Name));
		Assert.Same(offer, writes[0].Args[0]);
		Assert.All(offer.Prices, p => Assert.Equal("offer-1", p.OfferId));
		Assert.Equal(["offer-1", new[] { "offer-2" }], writes[1].Args);
		Assert.Equal(["offer-1", Array.Empty<string>()], writes[2].Args);
	}

	[Fact]
	public async Task AnOfferThatFailsToLoadIsNotSavedOverTheOfferOpenedBefore()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (shared, fake) = ControllerFake.Create<IMicrosoftOnlineSharedController>((name, args) => name switch
		{
			nameof(IMicrosoftOnlineSharedController.GetO365Offers) => Task.FromResult(new TablePagedDataUi<O365OfferRow> { Data = [new O365OfferRow { OfferId = "offer-1", DisplayName = "Basic" }] }),
			nameof(IMicrosoftOnlineSharedController.GetOfferReferences) or nameof(IMicrosoftOnlineSharedController.GetServiceLevelOfferUpgrades) => Task.FromResult(Array.Empty<O365OfferReferenceUi>()),
			nameof(IMicrosoftOnlineSharedController.GetHostingPlansForO365Offer) => Task.FromResult(Array.Empty<HostingPlanInfoUi>()),
			nameof(IMicrosoftOnlineSharedController.GetO365OfferByIdWithPrices) => (string)args[0]! == "offer-1"
				? Task.FromResult(new O365OfferEditUi { OfferId = "offer-1", DisplayName = "Basic", OfferUrl = "https://offers.test/1", Prices = [] })
				: Task.FromException<O365OfferEditUi>(new InvalidOperationException("offer-2 is gone")),
			nameof(IMicrosoftOnlineSharedController.GetAllO365ResourceGroups) => Task.FromResult(Array.Empty<O365ResourceGroupUi>()),
			nameof(IMicrosoftOnlineSharedController.UpdateO365Offer) or nameof(IMicrosoftOnlineSharedController.AddOfferReferences)
				or nameof(IMicrosoftOnlineSharedController.AddServiceLevelOfferUpgrades) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(shared);
		context.ComponentFactories.AddStub<O365PricesEditorControl>();
		context.ComponentFactories.AddStub<OfferResourceGroupsEditor>();

		var cut = context.Render<OfferEditForm>();
		await cut.InvokeAsync(() => cut.Instance.Open("offer-1"));
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "Basic"));
		await cut.InvokeAsync(() => cut.Instance.Open("offer-2"));
		await cut.Find(".modal-footer button").ClickAsync(new());

		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IMicrosoftOnlineSharedController.UpdateO365Offer));
	}
}

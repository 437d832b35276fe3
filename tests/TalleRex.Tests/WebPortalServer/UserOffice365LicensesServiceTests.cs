using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The licence list of a user's Office 365 page: software offers and offers closed for purchase that
/// the tenant holds no subscription of are dropped, add-ons name what they extend and come last, and
/// external offers the user already holds are not offered again.
/// </summary>
public class UserOffice365LicensesServiceTests
{
	[Fact]
	public async Task Unavailable_offers_are_dropped_and_add_ons_come_last_named_after_what_they_extend()
	{
		var catalogue = new Dictionary<string, O365Offer>
		{
			["E3"] = new() { OfferId = "E3" },
			["OLD"] = new() { OfferId = "OLD", IsNotAvailableForPurchase = true },
			["GONE"] = new() { OfferId = "GONE", IsNotAvailableForPurchase = true },
			["SW"] = new() { OfferId = "SW", UnitType = "Software" },
			["ARC"] = new() { OfferId = "ARC", IsAddOn = true, PrerequisiteOffers = [new O365Offer { OfferId = "E3", DisplayName = "Office E3" }] },
		};
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetO365OfferLiteData"] = args => catalogue[(string)args[0]];
		ListItem[] offers = [.. new[] { ("ARC", "Archive"), ("E3", "Office E3"), ("GONE", "Gone"), ("SW", "Visio"), ("OLD", "Legacy Plan") }.Select(o => new ListItem { Value = o.Item1, Text = o.Item2 })];

		var list = await UserOffice365LicensesService.RemoveNotAvailableLicensesAndExtractAddons(offers, [new ListItem { Value = "e3" }], 3, fakes.Provider,
			[new MosSubscription { OfferId = "old" }]);

		Assert.Equal(["Legacy Plan", "Office E3", "Archive (Addon for: Office E3)"], list.Select(o => o.Text));

		// External offers: those the user holds (any letter case) are left out.
		var withExternal = UserOffice365LicensesService.AddExternalLicenses([new O365UserLicense { OfferId = "EXT-1" }], 3, [new ListItem { Value = "E3", Text = "Office E3" }], fakes.Provider,
			[new O365Offer { OfferId = "ext-1", DisplayName = "Zoom" }, new O365Offer { OfferId = "ext-2", DisplayName = "Slack" }]);

		Assert.Equal(["Office E3", "Slack"], withExternal.Select(o => o.Text));
	}
}

using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Server.Services.Package;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Quota titles of a space: a custom add-on names its unit, an offer quota its term and billing, other
/// quotas take the localized text or, without one, their key.
/// </summary>
public class PackageQuotasServiceTests
{
	// Knows one title; any other key has no text.
	private class Localizer : IStringLocalizer<PackageQuotasService>
	{
		public LocalizedString this[string name] => new(name, name == "Quota.Web.Sites" ? "Web sites" : "", name != "Quota.Web.Sites");
		public LocalizedString this[string name, params object[] arguments] => this[name];
		public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => [];
	}

	[Fact]
	public async Task Quota_titles_come_from_the_add_on_unit_the_offer_or_the_resources_and_never_stay_empty()
	{
		// The titles need neither the package context nor the Enterprise Server.
		var service = new PackageQuotasService(null!, null!, new Localizer());

		// A custom add-on names its unit; only an explicit add-on flag counts.
		Assert.Equal("Extra storage (GB)", await service.GetQuotaTitle("Mos.O.1234", "Extra storage", true, "GB"));
		// An offer quota gets the offer's term, billing and New Commerce label.
		Assert.Equal("E3/P1Y/Monthly (NCE)", await service.GetQuotaTitle("Mos.O.CFQ7/0001/P1Y/Monthly", "E3", null, "GB"));
		// Other quotas are localized; without a text the key itself is the title.
		Assert.Equal("Web sites", await service.GetQuotaTitle("Web.Sites", "ignored", false, null));
		Assert.Equal("Quota.FTP.Accounts", await service.GetQuotaTitle("FTP.Accounts", "FTP", false, null));
		await Assert.ThrowsAsync<ArgumentException>(() => service.GetQuotaTitle("", "x", null, null));
		// The quota lists' titles read the server's own (empty) resources and fall back to the quota's description.
		Assert.Equal("FTP", service.LocalizeQuotaTitle("FTP.Accounts", "FTP"));
	}
}

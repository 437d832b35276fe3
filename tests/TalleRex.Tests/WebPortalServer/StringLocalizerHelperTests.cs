using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Server.Helpers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A text missing from the resources falls back to the default key's text, then to the given default.
/// </summary>
public class StringLocalizerHelperTests
{
	// Knows the given texts; any other key comes back as itself, as a resource set without it does.
	private class Texts(Dictionary<string, string> texts) : IStringLocalizer
	{
		public LocalizedString this[string name] => new(name, texts.GetValueOrDefault(name, name), !texts.ContainsKey(name));
		public LocalizedString this[string name, params object[] arguments] => this[name];
		public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => [];
	}

	[Fact]
	public void A_missing_text_falls_back_to_the_default_key_then_to_the_default_value()
	{
		var loc = new Texts(new() { ["Quota.Web"] = "Web sites", ["Quota.Default"] = "Quota" });

		Assert.Equal("Web sites", loc.ValOrDefault("Quota.Web", "Quota.Default", "fallback"));
		Assert.Equal("Quota", loc.ValOrDefault("Quota.Mail", "Quota.Default", "fallback"));
		Assert.Equal("fallback", loc.ValOrDefault("Quota.Mail", "Missing.Default", "fallback"));
		Assert.Equal("Missing.Default", loc.ValOrDefault("Quota.Mail", "Missing.Default"));
	}
}

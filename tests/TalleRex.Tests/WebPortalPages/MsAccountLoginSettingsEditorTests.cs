using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft account sign-in settings editor (016, policy components): a blank redirect address takes the
/// portal's external sign-in callback, and one already entered is kept.</summary>
public class MsAccountLoginSettingsEditorTests
{
	[Fact]
	public async Task ABlankRedirectTakesThePortalsCallback_AnEnteredOneIsKept()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var blank = new MsAccountLoginSettingsUi { Enabled = true };
		var entered = new MsAccountLoginSettingsUi { Enabled = true, RedirectUri = "https://login.example.com/callback" };

		var cut = context.Render<MsAccountLoginSettingsEditor>(p => p.Add(x => x.Model, blank));
		context.Render<MsAccountLoginSettingsEditor>(p => p.Add(x => x.Model, entered));

		Assert.Equal("http://localhost/api/Auth/ExternalLoginCallback", blank.RedirectUri);
		Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == blank.RedirectUri);
		Assert.Equal("https://login.example.com/callback", entered.RedirectUri);
	}
}

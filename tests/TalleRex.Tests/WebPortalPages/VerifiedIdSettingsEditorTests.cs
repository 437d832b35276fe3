using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Verified ID settings editor (016, policy components): a blank credential type takes the default, and a
/// blank callback address takes the portal's own address, unless the portal is opened on the local machine.</summary>
public class VerifiedIdSettingsEditorTests
{
	[Fact]
	public async Task ABlankCallbackTakesThePortalAddress_ButNeverALoopbackOne()
	{
		var published = new VerifiedIdSettingsUi { CredentialType = " " };
		await using (var context = NewContext())
		{
			context.Services.AddSingleton<NavigationManager>(new PortalNavigationManager("https://portal.example.com/"));
			context.Render<VerifiedIdSettingsEditor>(p => p.Add(x => x.Model, published));
		}
		var local = new VerifiedIdSettingsUi();
		await using (var context = NewContext())
		{
			context.Render<VerifiedIdSettingsEditor>(p => p.Add(x => x.Model, local));
		}

		Assert.Equal(("https://portal.example.com", "TalleRexVerifiedUser"), (published.CallbackBaseUrl, published.CredentialType));
		Assert.True(string.IsNullOrEmpty(local.CallbackBaseUrl));
		Assert.Equal("TalleRexVerifiedUser", local.CredentialType);
	}

	private static BunitContext NewContext()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		return context;
	}

	private sealed class PortalNavigationManager : NavigationManager
	{
		public PortalNavigationManager(string baseUri) => Initialize(baseUri, baseUri);
	}
}

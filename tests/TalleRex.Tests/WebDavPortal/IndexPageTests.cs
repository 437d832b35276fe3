using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Pages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Auth;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's start page (IndexModel) on a request built here.</summary>
public class IndexPageTests
{
	/// <summary>An IProxyProvider whose Auth is the given esAuth; every other proxy is null.</summary>
	public class AuthOnlyProxies : DispatchProxy
	{
		private esAuth? _auth;

		public static IProxyProvider Create(esAuth auth)
		{
			var proxy = Create<IProxyProvider, AuthOnlyProxies>();
			((AuthOnlyProxies)(object)proxy)._auth = auth;
			return proxy;
		}

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
			targetMethod!.Name == "get_Auth" ? _auth : null;
	}

	[Fact]
	public async Task TheBrandingPolicysDefaultViewModeBecomesTheBodyClasses()
	{
		var settings = new UserSettings();
		settings[UserSettings.BRANDING_POLICY_VIEW_MODE_IS_VW] = "True";
		settings[UserSettings.BRANDING_POLICY_VIEW_MODE_SKIN] = "2";
		settings[UserSettings.BRANDING_POLICY_VIEW_MODE_FONT_SIZE] = "2";
		var page = new IndexModel(AuthOnlyProxies.Create(new esAuth(Recorder<IAuthController>.Create(settings), null!, null!)));
		var http = new DefaultHttpContext();
		http.Request.Scheme = "https";
		http.Request.Host = new HostString("portal.example.test");
		http.Request.Path = "/";
		page.PageContext = new PageContext { HttpContext = http };

		await page.OnGetAsync();

		Assert.Equal("vw mod-skin-dark root-text-lg", page.ViewModeBodyClass);
		Assert.Equal("./img/favicon-194x194.png", page.MainFaviconIcon);
	}
}

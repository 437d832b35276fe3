using System.Net;
using System.Text;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Auth;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The sign-in page in its layout, with the services that the client's Program registers.</summary>
public class LoginPageTests
{
	[Fact]
	public async Task LoginInItsLayout_ShowsTheUserNameAndPasswordForm()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<ViewModeMutable>("getViewMode").SetResult(new ViewModeMutable());
		Program.AddServices(context.Services, "http://portal.test/");
		// The WebAssembly host gives the configuration; here it is empty.
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton<Core.WebPortal.Client.ApiProxies.IHttpClientFactory>(new SignedOutServer());
		// A Debug build runs as Development, where the host builds every registered service at start.
		using (((IServiceCollection)context.Services).BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true, ValidateScopes = true })) { }

		var layout = context.Render<LoginLayout>(p => p.Add(o => o.Body, (RenderFragment)(b =>
		{
			b.OpenComponent<Login>(0);
			b.CloseComponent();
		})));

		// The texts fall back to their keys: the client's resource sets are empty.
		layout.WaitForAssertion(() => Assert.NotNull(layout.Find("input#inputUser")));
		Assert.Contains("Login", layout.Markup);
	}

	/// <summary>Answers CurrentUserInfo with a signed-out user and every other call with false.</summary>
	private sealed class SignedOutServer : HttpMessageHandler, Core.WebPortal.Client.ApiProxies.IHttpClientFactory
	{
		public HttpClient CreateClient() => new(this, false) { BaseAddress = new Uri("http://portal.test/") };

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var body = request.RequestUri!.AbsolutePath.EndsWith("/CurrentUserInfo") ? """{"IsAuthenticated":false}""" : "false";
			return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
		}
	}
}

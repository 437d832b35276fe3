using System.Net;
using System.Text;
using BlazorComponentBus;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client;
using TalleRex.Core.WebDavPortal.Client.ApiProxies;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Shared.Services.Localizer;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal client's root, wired as its Program.cs wires it, over a server that answers its API.</summary>
public class ClientStartTests
{
	[Fact]
	public async Task Root_AsksTheServerForTheUser_AndSendsASignedOutOneToTheLoginPage()
	{
		// Disposed asynchronously: the components' script helpers only dispose that way.
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		// The browser has no view-mode script yet: the login layout keeps its default view mode.
		context.JSInterop.Setup<ViewModeMutable>("getViewMode").SetException(new JSException("getViewMode is not a function"));
		var services = context.Services;
		var server = new SignedOutServer();
		services.AddSingleton<Core.WebDavPortal.Client.ApiProxies.IHttpClientFactory>(server);
		services.AddTransient<IAuthController, AuthProxy>();
		services.AddSingleton<AuthStateProvider>();
		services.AddSingleton<AuthenticationStateProvider>(s => s.GetRequiredService<AuthStateProvider>());
		services.AddAuthorizationCore();
		// The framework's own authorization, not the stand-in that bunit puts first.
		services.AddSingleton<IAuthorizationService, DefaultAuthorizationService>();
		services.AddSingleton<CommonVariables>();
		services.AddSingleton<ComponentBus>();
		services.AddGoogleAnalytics();
		services.AddWebPortalComponents("http://portal.test/");
		services.AddGenericLocalization(options =>
		{
			options.ResourcesPath = "";
			options.UseGenericResources = false;
		});
		var navigation = services.GetRequiredService<NavigationManager>();

		var root = context.Render<App>();

		// Every text of the root falls back to its key: the resource sets of the client are empty.
		root.WaitForAssertion(() => Assert.Contains("/auth/login", navigation.Uri));
		Assert.Contains("/api/Auth/CurrentUserInfo", server.Paths);
	}

	/// <summary>Answers CurrentUserInfo with a signed-out user and every other call with an empty object.</summary>
	private sealed class SignedOutServer : HttpMessageHandler, Core.WebDavPortal.Client.ApiProxies.IHttpClientFactory
	{
		public List<string> Paths { get; } = [];

		public HttpClient CreateClient() => new(this, false) { BaseAddress = new Uri("http://localhost/") };

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			lock (Paths)
				Paths.Add(request.RequestUri!.AbsolutePath);
			var body = request.RequestUri!.AbsolutePath.EndsWith("/CurrentUserInfo") ? """{"IsAuthenticated":false}""" : "{}";
			return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
		}
	}
}

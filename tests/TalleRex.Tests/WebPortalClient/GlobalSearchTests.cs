using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The global search box (053, Shared): with no text it asks nothing and says so; typed text is searched
/// trimmed and its hits are listed under their groups (a white mark shown as none); picking a hit goes to it through
/// the redirect page.</summary>
public class GlobalSearchTests
{
	[Fact]
	public async Task TypedText_IsSearchedTrimmed_AndAHitLeadsToItsPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """
			[{"Title":"Users","Items":[{"Title":"Ann Lee","Color":"FFFFFF","Url":"/users/5"},{"Title":"Ann Ray","Color":"FF0000","Url":"/users/6"}]}]
			""");
		context.Services.AddSingleton<Core.WebPortal.Client.ApiProxies.IHttpClientFactory>(server);
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		var cut = context.Render<GlobalSearch>();
		await cut.Find("input").FocusAsync(new());
		cut.WaitForAssertion(() => Assert.Contains("EmptyText", cut.Find(".select-results").TextContent));
		Assert.Empty(server.Requests);

		await cut.Find("input").InputAsync(new ChangeEventArgs { Value = " ann " });
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".select-results a").Count), TimeSpan.FromSeconds(5));
		Assert.Equal("\"ann\"", server.Body);
		Assert.Contains("Users", cut.Find(".select-results .font-weight-bold").TextContent);
		Assert.Equal(["color: transparent;", "color: #FF0000;"], cut.FindAll(".select-results a i").Select(i => i.GetAttribute("style")!.Split(';')[0] + ";"));

		await cut.FindAll(".select-results a")[1].MouseDownAsync(new());
		Assert.Equal(navigation.ToAbsoluteUri("redirect-to?redirectUrl=%2Fusers%2F6").ToString(), navigation.Uri);
		Assert.Empty(cut.FindAll(".select-results"));
	}
}

using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Documentation access requests (part 037): approving a request sends the access period that is
/// the default for the item's user, then returns to that user's list of the item's kind; a request already
/// answered can't be answered again.</summary>
public class DocAccessConfirmPageTests
{
	[Fact]
	public async Task ApprovingSendsTheUsersDefaultPeriod_AndReturnsToTheItemsList()
	{
		await using var context = new BunitContext();
		var calls = Open(context, new DocConfirmModel { User = "ann", Type = "Certificate" });
		var cut = context.Render<ConfirmRequest>();
		var approve = () => cut.FindAll("button").Single(b => b.TextContent.Trim() == "Approve");
		cut.WaitForAssertion(() => Assert.Contains(calls, c => c.Name == nameof(IDocController.GetDefaultPeerAccessHours)));
		cut.WaitForAssertion(() => Assert.False(approve().HasAttribute("disabled")));

		approve().Click();

		cut.WaitForAssertion(() => Assert.Contains(calls, c => c.Name == nameof(IDocAccessController.ConfirmAccessRequest)));
		Assert.Equal(new object?[] { DocItemType.Certificate, 12, 3, 9, null, DocAccessPeriod.Week, true },
			calls.Single(c => c.Name == nameof(IDocAccessController.ConfirmAccessRequest)).Args);
		Assert.Equal("http://localhost/" + UrlInfo.BuildUrl(Control.DocumentationCertificates_Index, 3),
			context.Services.GetRequiredService<BunitNavigationManager>().Uri);
	}

	[Fact]
	public async Task AnAnsweredRequestCannotBeAnsweredAgain()
	{
		await using var context = new BunitContext();
		Open(context, new DocConfirmModel { User = "ann", ReviewedAt = DateTime.UtcNow, ReviewedResult = false });
		var cut = context.Render<ConfirmRequest>();

		cut.WaitForAssertion(() => Assert.Contains("RequestAlreadyDeclined", cut.Markup));
		Assert.All(cut.FindAll("button").Where(b => b.TextContent.Trim() is "Approve" or "Decline"), b => Assert.True(b.HasAttribute("disabled")));
	}

	/// <summary>Registers the page's services with one fake for both documentation controllers, whose answers
	/// come after a yield as over HTTP, and opens the request of certificate 12 of user 3 asked for by user 9.</summary>
	private static List<(string Name, object?[] Args)> Open(BunitContext context, DocConfirmModel model)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var calls = new List<(string Name, object?[] Args)>();
		Func<string, object?[], object?> answer = (name, args) =>
		{
			calls.Add((name, args));
			return name switch
			{
				nameof(IDocAccessController.GetConfirmAccessModel) => Later(model),
				nameof(IDocController.GetDefaultPeerAccessHours) => Later(DocAccessPeriod.Week),
				nameof(IDocAccessController.ConfirmAccessRequest) => Task.CompletedTask,
				_ => throw new InvalidOperationException(name)
			};
		};
		context.Services.AddSingleton(ControllerFake.Create<IDocAccessController>(answer).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocController>(answer).Controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>()
			.NavigateTo("/?accessUserId=9&selectedUserId=3&docId=12&docType=5");
		return calls;
	}

	private static async Task<T> Later<T>(T value)
	{
		await Task.Yield();
		return value;
	}
}

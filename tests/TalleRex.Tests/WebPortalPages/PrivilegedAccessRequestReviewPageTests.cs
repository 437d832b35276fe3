using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using ReviewPage = TalleRex.Core.WebPortal.Client.Pages.Documentation.PrivilegedAccessRequestReview.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The privileged access request review, at the address of the request letter's link
/// (Control.PrivilegedAccessRequestReview_Index): an authorizer sees the request of the token and declines it with a
/// comment, then returns to the PAM history that its edit button came from.</summary>
public class PrivilegedAccessRequestReviewPageTests
{
	[Fact]
	public async Task AnAuthorizerSeesTheRequest_AndDeclinesItWithAComment()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var token = Guid.NewGuid();
		var (controller, fake) = ControllerFake.Create<IPrivilegedAccessController>((name, _) => name switch
		{
			nameof(IPrivilegedAccessController.GetPrivilegedAccessManagementRequestData) => Task.FromResult(new PamRequestData
			{
				AccessUserUsername = "ann", CustomerUsername = "acme", Groups = ["Server admins"],
				Request = new PamRequest { AccessTokenGuid = token, AccessStatus = PamRequestStatusUi.Pending, ReasonForElevation = "patch night", TimeToLeave = 7200 },
			}),
			nameof(IPrivilegedAccessController.UserHaveAccessToEvaluatePAM) => Task.FromResult(true),
			nameof(IPrivilegedAccessController.EvaluateUserPermissionsToPAM) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo(UrlInfo.BuildUrl(Control.PrivilegedAccessRequestReview_Index, queryParams: new QueryParams
		{
			{ QueryParam.PrivilegedAccessRequestReview_AccessTokenId, token.ToString() }, { QueryParam.PrivilegedAccessRequestReview_CustomerId, "5" },
			{ QueryParam.PrivilegedAccessRequestReview_IsReview, "True" }, { QueryParam.PrivilegedAccessRequestReview_ReturnUserId, "5" },
		}));

		var cut = context.Render<ReviewPage>();
		cut.WaitForAssertion(() => Assert.Contains("patch night", cut.Markup));
		Assert.Contains("Server admins", cut.Markup);
		cut.Find("textarea").Change("not tonight");
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Decline").ClickAsync(new());

		Assert.Equal(new object?[] { token, false, "not tonight" },
			Assert.Single(fake.Calls, c => c.Name == nameof(IPrivilegedAccessController.EvaluateUserPermissionsToPAM)).Args);
		Assert.Equal((int?)5, fake.Calls.Single(c => c.Name == nameof(IPrivilegedAccessController.UserHaveAccessToEvaluatePAM)).Args[0] as int?);
		Assert.Equal("http://localhost/" + UrlInfo.BuildUrl(Control.DocumentationPAMRequestHistory_Index, 5), navigation.Uri);
		// The page answers at the Control's address, where the letter's link and the history's edit button lead.
		Assert.Contains(typeof(ReviewPage).GetCustomAttributes(typeof(Microsoft.AspNetCore.Components.RouteAttribute), false).Cast<Microsoft.AspNetCore.Components.RouteAttribute>(),
			r => TalleRex.Tests.WebPortalServer.MenuBuilderAddressesTests.Answers(r.Template, UrlInfo.BuildUrl(Control.PrivilegedAccessRequestReview_Index, 5)));
	}
}

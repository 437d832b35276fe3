using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using UserAccountPage = TalleRex.Core.WebPortal.Client.Pages.User.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The signed-in user's own account page (012): a peer allowed to approve skillset requests sees the
/// "skillset update requests" button only when the server also names them an authorizer for their owner.</summary>
public class UserAccountPageTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task TheApproveRequestsButton_FollowsTheServersAuthorizerAnswer(bool isAuthorizer)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var user = new AuthUser
		{
			IsAuthenticated = true, IsPeer = true, UserId = 7, OwnerId = 3, PeerRoleId = 5,
			Permissions = new() { ["SkillsetSelfService.approve_requests"] = RoleAccessTypeUi.View }
		};
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(user),
			nameof(IAuthController.IsExternalLoginEnabled) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetCurrentUserInfo) => Task.FromResult(new UserEditModel { UserId = 7, UserName = "ann" }),
			nameof(IUsersController.IsPeerOrgUser) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (skillsets, fake) = ControllerFake.Create<ISkillsetDefinitionsController>((name, _) => name switch
		{
			nameof(ISkillsetDefinitionsController.IsIncludedInSelfAssessment) => Task.FromResult(false),
			nameof(ISkillsetDefinitionsController.IsSkillsetUpdateAuthorizer) => Task.FromResult(isAuthorizer),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(skillsets);
		context.Services.AddSingleton(ControllerFake.Create<IEcommerceController>((_, _) => Task.FromResult(false)).Controller);
		context.ComponentFactories.AddStub(type => type != typeof(UserAccountPage) && type != typeof(Button) && type != typeof(PageContainerExt));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		var cut = context.Render<UserAccountPage>();

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find(".ma-badge")));
		Assert.Contains(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.IsSkillsetUpdateAuthorizer) && (int)c.Args[0]! == 3 && (int)c.Args[1]! == 7);
		Assert.Equal(isAuthorizer, cut.FindAll(".ma-outline-button").Count > 0);
	}
}

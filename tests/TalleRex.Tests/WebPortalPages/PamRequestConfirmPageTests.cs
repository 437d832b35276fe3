using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Privileged access requests (part 037): confirming a pending request sends the code through the
/// authenticator app at once when the user has one, then creates the request with the code typed, for the
/// customer of the page, and forgets the pending request.</summary>
public class PamRequestConfirmPageTests
{
	[Fact]
	public async Task TheAppIsUsedAtOnce_AndTheTypedCodeCreatesTheRequest()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var token = Guid.NewGuid();
		context.Services.AddSingleton(ControllerFake.Create<IDocAccessController>((name, _) =>
			name == nameof(IDocAccessController.GetDocAccessRequestConfirmTypes)
				? Task.FromResult(new[] { DocAccessRequestConfirmType.Email, DocAccessRequestConfirmType.AuthenticatorOtp })
				: throw new InvalidOperationException(name)).Controller);
		var (pam, fake) = ControllerFake.Create<IPrivilegedAccessController>((name, _) => name switch
		{
			nameof(IPrivilegedAccessController.SendPrivilegedAccessCreationConfirmCode) => Task.CompletedTask,
			nameof(IPrivilegedAccessController.CreatePamRequest) => Task.FromResult(default(CreatePamRequestResultUi)),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(pam);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.View));
		var cache = context.Services.GetRequiredService<IMemoryCache>();
		cache.Set("PrivilegedAccessRequest_r1", new CreatePamRequestData
		{
			ConfirmationRequestToken = token, AccessUserId = 3, ReasonForElevation = "patching",
			PrivilegeIdentities = new PrivilegeIdentitiesUi { ShadowGroupsIds = [4] }
		});

		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/?id=r1&userId=5");
		var cut = context.Render<RequestConfirm>();

		cut.WaitForAssertion(() => cut.Find("#inputTwoFactorAuthCode"));
		Assert.Equal(new object?[] { DocAccessRequestConfirmType.AuthenticatorOtp, token }, Assert.Single(fake.Calls).Args);
		cut.Find("#inputTwoFactorAuthCode").Change("123456");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count));
		var sent = (CreatePamRequestData)fake.Calls[1].Args[0]!;
		Assert.Equal((token, "123456", DocAccessRequestConfirmType.AuthenticatorOtp, 5, 3),
			(sent.ConfirmationRequestToken, sent.ConfirmationRequestPincode, sent.TwoFactorProvider, sent.CustomerId, sent.AccessUserId));
		Assert.False(cache.TryGetValue("PrivilegedAccessRequest_r1", out _));
		Assert.Equal("http://localhost/" + UrlInfo.BuildUrl(Control.DocumentationPrivilegedAccessManagement_Index, 5), navigation.Uri);
	}

	[Fact]
	public async Task AFailedLoadOfTheConfirmTypes_StillReplacesTheSpinnerWithTheForm()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IDocAccessController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.View));

		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/?id=r1&userId=5");
		var cut = context.Render<RequestConfirm>();

		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("button"), b => b.TextContent.Contains("Cancel")));
	}
}

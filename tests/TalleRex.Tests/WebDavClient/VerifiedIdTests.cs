using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Shared.Services.Localizer;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Tests.WebDavClient;

/// <summary>The account page's Verified ID section: what it shows for each credential state the server reports.</summary>
public class VerifiedIdTests
{
	[Fact]
	public async Task Unavailable_RendersNothing_AndAsksNoStatus()
	{
		var users = UsersServer.Create(available: false, new VerifiedIdStatusUi { Status = VerifiedIdCredentialStatusUi.Confirmed });
		await using var context = NewContext(users);

		var section = context.Render<VerifiedId>();

		Assert.Equal("", section.Markup.Trim());
		Assert.DoesNotContain(nameof(IUsersController.GetVerifiedIdStatus), ((UsersServer)(object)users).Calls);
	}

	[Fact]
	public async Task Confirmed_ShowsConfirmedAndReset_WithoutQrCode()
	{
		var users = UsersServer.Create(available: true, new VerifiedIdStatusUi { Status = VerifiedIdCredentialStatusUi.Confirmed });
		await using var context = NewContext(users);

		var section = context.Render<VerifiedId>();

		section.WaitForAssertion(() => Assert.Contains("fa-check", section.Markup));
		Assert.Contains("Reset", section.Markup);
		Assert.DoesNotContain("ScanText", section.Markup);
	}

	[Fact]
	public async Task ScanRequired_ShowsTheQrCodeAndPin()
	{
		var users = UsersServer.Create(available: true, new VerifiedIdStatusUi
		{
			Status = VerifiedIdCredentialStatusUi.ScanRequired,
			Url = "openid-vc://?request_uri=https://verifier.test/r/1",
			PinCode = "4821"
		});
		await using var context = NewContext(users);

		var section = context.Render<VerifiedId>();

		section.WaitForAssertion(() => Assert.Contains("4821", section.Markup));
		Assert.Contains("ScanText", section.Markup);
		Assert.DoesNotContain("fa-check", section.Markup);
	}

	private static BunitContext NewContext(IUsersController users)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.Services.AddSingleton(users);
		context.Services.AddWebPortalComponents("http://portal.test/");
		context.Services.AddGenericLocalization(options =>
		{
			options.ResourcesPath = "";
			options.UseGenericResources = false;
		});
		return context;
	}

	/// <summary>The server's Users API: Verified ID answers as set up, every call recorded by name.</summary>
	public class UsersServer : DispatchProxy
	{
		public bool Available;
		public VerifiedIdStatusUi Status = new();
		public List<string> Calls { get; } = [];

		public static IUsersController Create(bool available, VerifiedIdStatusUi status)
		{
			var proxy = Create<IUsersController, UsersServer>();
			var server = (UsersServer)(object)proxy;
			server.Available = available;
			server.Status = status;
			return proxy;
		}

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
		{
			Calls.Add(targetMethod!.Name);
			return targetMethod.Name switch
			{
				nameof(IUsersController.IsVerifiedIdAvailable) => Task.FromResult(Available),
				nameof(IUsersController.GetVerifiedIdStatus) => Task.FromResult(Status),
				_ => throw new InvalidOperationException("not called by the section: " + targetMethod.Name)
			};
		}
	}
}

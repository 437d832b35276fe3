using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Users;
using PasswordsIndex = TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The documentation passwords list (part 037): ticking "show disabled" asks the server again for the
/// user's passwords with the disabled ones included.</summary>
public class PasswordsIndexTests
{
	[Fact]
	public async Task ShowDisabled_AsksForTheDisabledPasswordsToo()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (passwords, fake) = ControllerFake.Create<IDocPasswordsController>((name, _) =>
			name == nameof(IDocPasswordsController.GetPasswords)
				? Task.FromResult(new TablePagedDataUi<DocPasswordRow> { Total = 0, Data = [] })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(passwords);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { Role = UserRoleUi.Administrator })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<DocsTagsFilter>();
		context.ComponentFactories.AddStub<PeersSelector>();
		context.ComponentFactories.AddStub<TableActions<DocPasswordRow>>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=5");
		var cut = context.Render<PasswordsIndex>();
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDocPasswordsController.GetPasswords)));
		Assert.All(fake.Calls, c => Assert.False(((DocPasswordTablePagedFilter)c.Args[0]!).ShowDisabled));

		cut.Find(".passwords-disabled-filter input[type=checkbox]").Change(true);

		cut.WaitForAssertion(() =>
		{
			var last = (DocPasswordTablePagedFilter)fake.Calls.Last(c => c.Name == nameof(IDocPasswordsController.GetPasswords)).Args[0]!;
			Assert.True(last.ShowDisabled);
			Assert.Equal(5, last.UserId);
		});
	}
}

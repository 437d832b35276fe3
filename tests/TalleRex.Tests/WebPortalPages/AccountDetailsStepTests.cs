using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The account details step of the first login setup (part 049): for an account not saved yet the wizard's
/// Next stays locked; a failed save shows an error and keeps it locked, and a save that goes through sends the
/// user's details as the signed-in user's and unlocks it.</summary>
public class AccountDetailsStepTests
{
	[Fact]
	public async Task NextStaysLockedTillTheDetailsAreSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<ImageUploadExt>();
		context.ComponentFactories.AddStub<LanguageSelector>();
		context.ComponentFactories.AddStub<AddressEditor>();
		var refuse = true;
		var model = new UserEditModel { UserName = "admin", FirstName = "Ann", Email = "ann@contoso.com" };
		var (users, fake) = ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetCurrentUserInfo) => Task.FromResult(model),
			nameof(IUsersController.UpdateUserAccount) => refuse ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(users);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(false)).Controller);

		var cut = context.Render(builder =>
		{
			builder.OpenComponent<Steps<string>>(0);
			builder.AddAttribute(1, "SelectedStepId", "details");
			builder.AddAttribute(2, "Items", (RenderFragment)(items =>
			{
				items.OpenComponent<Step<string>>(0);
				items.AddAttribute(1, "StepId", "details");
				items.CloseComponent();
				items.OpenComponent<Step<string>>(2);
				items.AddAttribute(3, "StepId", "next");
				items.CloseComponent();
			}));
			builder.AddAttribute(3, "Content", (RenderFragment)(content =>
			{
				content.OpenComponent<StepPanel<string>>(0);
				content.AddAttribute(1, "StepId", "details");
				content.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
				{
					panel.OpenComponent<AccountDetailsStep>(0);
					panel.CloseComponent();
				}));
				content.CloseComponent();
				content.OpenComponent<StepPanel<string>>(3);
				content.AddAttribute(4, "StepId", "next");
				content.CloseComponent();
			}));
			builder.CloseComponent();
		});

		cut.WaitForAssertion(() => Assert.True(cut.Find(".next-button").HasAttribute("disabled")));
		await cut.Find("form").SubmitAsync();
		cut.WaitForAssertion(() => Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0])));
		Assert.True(cut.Find(".next-button").HasAttribute("disabled"));

		refuse = false;
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.False(cut.Find(".next-button").HasAttribute("disabled")));
		var update = fake.Calls.Last(c => c.Name == nameof(IUsersController.UpdateUserAccount)).Args;
		Assert.Equal(new object?[] { model, false, true }, update);
	}
}

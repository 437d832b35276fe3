using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.VoiceComponents;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The user's link-extension dialog (part 014): a user who already holds a Teams extension cannot pick
/// another Teams one, linking stays off until an extension is picked, and the link sends the picked extension for
/// the user and tells the parent.</summary>
public class LinkExtensionModalDialogTests
{
	[Fact]
	public async Task TeamsRowsAreLockedForATeamsUser_AndTheLinkSendsThePickedExtension()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IVoicePbxController>((name, _) => name switch
		{
			nameof(IVoicePbxController.GetAvailableExtensionsForUser) => Task.FromResult(new[]
			{
				new RenvedorExtensionUi { RenvedorExtensionId = 11, ExtensionNumber = "201", ExtensionName = "Desk", IsTeamsAuth = false },
				new RenvedorExtensionUi { RenvedorExtensionId = 12, ExtensionNumber = "202", ExtensionName = "Teams", IsTeamsAuth = true },
			}),
			nameof(IVoicePbxController.LinkUserExtension) => Task.FromResult(new PbxUserExtensionUi()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		int linked = 0;
		var cut = context.Render<LinkExtensionModalDialog>(p => p.Add(x => x.PackageId, 2).Add(x => x.AccountId, 31).Add(x => x.OrgItemId, 4)
			.Add(x => x.UserAlreadyHasTeamsExtension, true).Add(x => x.OnLinked, () => linked++));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		var radios = cut.FindAll("input[type=radio]");
		Assert.False(radios[0].HasAttribute("disabled"));
		Assert.True(radios[1].HasAttribute("disabled"));
		Assert.True(LinkButton(cut).HasAttribute("disabled"));

		await cut.FindAll("input[type=radio]")[0].ChangeAsync(new() { Value = "11" });
		Assert.False(LinkButton(cut).HasAttribute("disabled"));
		await LinkButton(cut).ClickAsync(new());

		var link = fake.Calls.Single(c => c.Name == nameof(IVoicePbxController.LinkUserExtension));
		Assert.Equal(new object?[] { 2, 31, 4, 11 }, link.Args);
		Assert.Equal(1, linked);
	}

	private static AngleSharp.Dom.IElement LinkButton(IRenderedComponent<LinkExtensionModalDialog> cut) =>
		cut.FindAll("button").First(b => b.TextContent.Contains("Button_Link"));
}

using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The new user's Microsoft 365 groups section (part 014): it offers the organization's groups by display
/// name (the mail nickname when the name is blank), sorted, with the groups already given to the user picked, and
/// hands the form the loaded groups whose nicknames are picked.</summary>
public class SectionMicrosoft365GroupsTests
{
	[Fact]
	public async Task OffersGroupsByName_AndHandsOnThePickedGroups()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var sales = new Microsoft365GroupUi { DisplayName = "Sales", MailNickname = "sales" };
		var board = new Microsoft365GroupUi { DisplayName = null!, MailNickname = "board" };
		var admins = new Microsoft365GroupUi { DisplayName = "Admins", MailNickname = "admins" };
		var (groups, fake) = ControllerFake.Create<IMicrosoft365GroupsController>((name, _) =>
			name == nameof(IMicrosoft365GroupsController.GetMicrosoft365Groups) ? Task.FromResult(new[] { sales, board, admins }) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(groups);
		List<Microsoft365GroupUi>? handed = null;

		var cut = context.Render<SectionMicrosoft365Groups>(p => p.Add(x => x.OrgItemId, 5)
			.Add(x => x.Model, [new Microsoft365GroupUi { MailNickname = "sales" }])
			.Add(x => x.ModelChanged, (List<Microsoft365GroupUi> m) => handed = m));
		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponent<DropdownSelector<string>>().Instance.Items!));

		Assert.Equal([5], fake.Calls.Single().Args);
		var selector = cut.FindComponent<DropdownSelector<string>>();
		Assert.Equal([("board", "board"), ("admins", "Admins"), ("sales", "Sales")], selector.Instance.Items!.Select(i => (i.Key, i.Label)));
		Assert.Equal(["sales"], selector.Instance.SelectedValues);
		await cut.InvokeAsync(() => selector.Instance.SelectedValuesChanged.InvokeAsync(["admins", "board", "unknown"]));

		Assert.Equal([board, admins], handed!);
	}
}

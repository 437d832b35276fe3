using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Shared;
using IceWarpListEditor = TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components.IceWarp;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The IceWarp editor of a mailing list (part 073): bound to a list, it shows the list's settings (labelled
/// through EditorWithLabelFor and CheckBoxFor, which its markup names by their type parameter T), offers the space's
/// mail accounts as moderators, and what the user ticks is written into the list that the edit page saves.</summary>
public class IceWarpMailListTests
{
	[Fact]
	public async Task TheListsSettingsShow_AndATickLandsInTheList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<EmailsList>();
		var (mail, fake) = ControllerFake.Create<IMailController>((_, _) => Task.FromResult(new[] { new MailAccountUi { PrincipalName = new PrincipalName { Name = "ann", Domain = "acme.test" } } }));
		context.Services.AddSingleton(mail);
		var list = new MailListUi { PackageId = 7, MembersSource = IceWarpListMembersSourceUi.MembersInFile };

		var cut = context.Render<IceWarpListEditor>();
		await cut.InvokeAsync(() => cut.Instance.BindMailList(list));

		Assert.Equal(("GetMailAccounts", 7), (fake.Calls.Single().Name, (int)fake.Calls.Single().Args[0]!));
		Assert.Equal(["ann@acme.test"], cut.FindComponent<DropdownSelector<string>>().Instance.Items.Select(i => i.Key));
		string[] labels = cut.FindAll("label").Select(l => l.TextContent.Trim()).ToArray();
		Assert.Contains("Description", labels);
		Assert.Contains("Moderated", labels);

		var moderated = cut.FindComponents<CheckBoxFor<bool>>().Single(c => c.Markup.Contains("Moderated"));
		moderated.Find("input").Change(true);
		Assert.True(list.Moderated);
	}
}

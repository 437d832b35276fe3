using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Contacts.Edit.Tabs;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Exchange Online contact's mail flow tab (part 055): the contact's mail flow is read under its account
/// name and saved back with the sender authentication ticked on the form.</summary>
public class ExchangeOnlineContactMailFlowTests
{
	[Fact]
	public async Task SavingSendsTheContactsMailFlow_WithTheFormsChoice()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var partner = new EOAccount { Id = "p1", DisplayName = "Partner", PrimaryEmailAddress = "partner@fabrikam.test" };
		var (contacts, fake) = ControllerFake.Create<IExchangeOnlineContactsController>((name, _) => name switch
		{
			nameof(IExchangeOnlineContactsController.GetContactMailFlow) => Task.FromResult(new EOMailFlowUi { AcceptAccounts = [partner], RejectAccounts = [] }),
			nameof(IExchangeOnlineContactsController.UpdateContactMailFlow) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(contacts);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineAccountController>((name, _) =>
			name == nameof(IExchangeOnlineAccountController.GetAccounts) ? Task.FromResult(new[] { partner }) : throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<MailFlowSettingsTab>(ps => ps.Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 3).Add(x => x.AccountName, "ann"));
		cut.WaitForAssertion(() => cut.Find("form input[type=checkbox]"));
		Assert.Equal([3, "ann"], fake.Calls[0].Args);
		var authentication = cut.FindComponents<CheckBoxFor<bool>>().Single();
		await cut.InvokeAsync(() => authentication.Instance.ValueChanged.InvokeAsync(true));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineContactsController.UpdateContactMailFlow)));
		var update = fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineContactsController.UpdateContactMailFlow)).Args;
		Assert.Equal((3, "ann"), ((int)update[0]!, (string)update[1]!));
		var sent = (EOMailFlowUi)update[2]!;
		Assert.True(sent.RequireSenderAuthenticationEnabled);
		Assert.Equal(["partner@fabrikam.test"], sent.AcceptAccounts.Select(a => a.PrimaryEmailAddress));
	}
}

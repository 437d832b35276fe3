using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Contacts.Edit.Tabs;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online contact editing (part 055): the general settings tab saves the contact under its account
/// name with the spaces taken out of its primary address, keeping the manager it had.</summary>
public class ExchangeOnlineContactEditTests
{
	[Fact]
	public async Task SavingSendsTheAddressWithoutSpaces_AndKeepsTheManager()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var boss = new EOAccount { Id = "b1", DisplayName = "Boss", PrimaryEmailAddress = "boss@contoso.test" };
		var (contacts, fake) = ControllerFake.Create<IExchangeOnlineContactsController>((name, _) => name switch
		{
			nameof(IExchangeOnlineContactsController.GetContact) => Task.FromResult(new EOContact
			{
				DisplayName = "Ann", PrimaryEmailAddress = " ann @contoso.test ", Manager = boss
			}),
			nameof(IExchangeOnlineContactsController.UpdateContact) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(contacts);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineAccountController>((name, _) => name switch
		{
			nameof(IExchangeOnlineAccountController.GetAccounts) => Task.FromResult(new[] { boss }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<CountrySelector>();

		var cut = context.Render<GeneralSettingsTab>(ps => ps
			.Add(x => x.PackageId, 2)
			.Add(x => x.OrgItemId, 3)
			.Add(x => x.AccountName, "ann"));
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineContactsController.UpdateContact)));
		var update = fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineContactsController.UpdateContact)).Args;
		Assert.Equal((3, "ann"), ((int)update[0]!, (string)update[1]!));
		var sent = (EOContact)update[2]!;
		Assert.Equal("ann@contoso.test", sent.PrimaryEmailAddress);
		Assert.Equal("boss@contoso.test", sent.Manager?.PrimaryEmailAddress);
	}
}

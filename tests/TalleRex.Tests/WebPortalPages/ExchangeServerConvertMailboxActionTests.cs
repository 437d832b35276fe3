using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Actions;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server mailbox conversion (part 061): the dialog offers the types the space allows, in type
/// order, and converts every selected mailbox of the organization to the one type chosen.</summary>
public class ExchangeServerConvertMailboxActionTests
{
	[Fact]
	public async Task EverySelectedMailboxIsConvertedToTheChosenType()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var (mailboxes, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.GetExchangeMailboxTypes) => Task.FromResult(new[] { ExchangeAccountType.SharedMailbox, ExchangeAccountType.Mailbox, ExchangeAccountType.Room }),
			nameof(IExchangeServerMailboxController.SetMailboxTypeForMultipleUsers) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<ConvertMailboxAction>(p => p
			.Add(x => x.PackageId, 2)
			.Add(x => x.OrgItemId, 4)
			.Add(x => x.SelectedItems, new[] { 11, 12 })
			.AddCascadingValue(actions));
		await cut.InvokeAsync(() => cut.Instance.OpenConvertMailboxDialog());
		cut.Render(p => p.Add(x => x.SelectedItems, new[] { 11, 12 }));

		Assert.Equal(2, (int)fake.Calls[0].Args[0]!);
		Assert.Equal(["Mailbox", "Room", "SharedMailbox"], cut.FindAll("input[type=radio]").Select(i => i.GetAttribute("value")));
		Assert.True(cut.Find("input[type=radio][value=Mailbox]").HasAttribute("checked"));
		cut.Find("input[type=radio][value=SharedMailbox]").Change(true);
		await cut.InvokeAsync(() => cut.Find(".modal-footer button").Click());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerMailboxController.SetMailboxTypeForMultipleUsers)));
		var convert = fake.Calls.Single(c => c.Name == nameof(IExchangeServerMailboxController.SetMailboxTypeForMultipleUsers)).Args;
		Assert.Equal(4, (int)convert[0]!);
		Assert.Equal([11, 12], (int[])convert[1]!);
		Assert.Equal(ExchangeAccountType.SharedMailbox, convert[2]);
	}
}

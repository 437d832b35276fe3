using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The RDS setup instructions dialog (053): it loads the letter of the user it is opened for, and sending
/// it sends that user's letter to the addresses in the form.</summary>
public class RdsSetupInstructionsDialogTests
{
	[Fact]
	public async Task SendingSendsTheOpenedUsersLetterToTheFormsAddresses()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (collections, fake) = ControllerFake.Create<IRdsCollectionController>((name, _) => name switch
		{
			nameof(IRdsCollectionController.GetRdsSetupLetter) => Task.FromResult(new SetupInstructionsUi { To = "ann@contoso.test", Body = "<p>Connect to rds.contoso.test</p>" }),
			nameof(IRdsCollectionController.SendRdsSetupLetter) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(collections);

		var cut = context.Render<SetupInstructionsModalDialog>(p => p.Add(x => x.OrgItemId, 5));
		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new OrganizationUserUi { AccountId = 42 }));
		Assert.Equal(new object?[] { 5, 42 }, fake.Calls.Single().Args);
		cut.WaitForAssertion(() => Assert.Equal("ann@contoso.test", cut.FindAll("form input")[0].GetAttribute("value")));

		cut.FindAll("form input")[1].Change("boss@contoso.test");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal(new object?[] { 5, 42, "ann@contoso.test", "boss@contoso.test" },
			fake.Calls.Single(c => c.Name == nameof(IRdsCollectionController.SendRdsSetupLetter)).Args));
	}
}

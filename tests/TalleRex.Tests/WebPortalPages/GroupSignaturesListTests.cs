using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The signatures of a signature group (part 065): a signature can be added only when one is picked and the
/// group doesn't hold it yet; adding fetches it and gives the caller the group's list with it at the end.</summary>
public class GroupSignaturesListTests
{
	[Fact]
	public async Task OnlyANewPickedSignatureIsAdded_AtTheEndOfTheList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<MailboxSignatureSelector>();
		var (controller, fake) = ControllerFake.Create<IOrganizationSignatureController>((name, args) => name switch
		{
			nameof(IOrganizationSignatureController.GetEmailSignatureById) => Task.FromResult(new EmailSignatureUi { ID = (int)args[0]!, Name = "Sales" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		EmailSignatureUi[]? reported = null;

		var cut = context.Render<GroupSignaturesList>(p => p.Add(x => x.OrgItemId, 4)
			.Add(x => x.SelectedSignatures, new[] { new EmailSignatureUi { ID = 3, Name = "Legal" } })
			.Add(x => x.SelectedSignaturesChanged, (EmailSignatureUi[] value) => reported = value));
		var pick = cut.FindComponent<Stub<MailboxSignatureSelector>>().Instance.Parameters.Get(x => x.SelectedValueChanged);
		AngleSharp.Dom.IElement Add() => cut.FindAll("button").First(b => b.TextContent.Contains("Button.Add"));

		await cut.InvokeAsync(() => pick.InvokeAsync(0));
		Assert.True(Add().HasAttribute("disabled"));
		await cut.InvokeAsync(() => pick.InvokeAsync(3));
		Assert.True(Add().HasAttribute("disabled"));
		await cut.InvokeAsync(() => pick.InvokeAsync(7));
		Assert.False(Add().HasAttribute("disabled"));
		await cut.InvokeAsync(() => Add().Click());

		cut.WaitForAssertion(() => Assert.NotNull(reported));
		Assert.Equal([3, 7], reported!.Select(s => s.ID));
		Assert.Equal(7, (int)fake.Calls.Single().Args[0]!);
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("tr"), r => r.TextContent.Contains("Sales")));
	}
}

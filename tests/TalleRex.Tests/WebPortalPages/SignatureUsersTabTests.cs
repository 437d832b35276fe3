using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The users tab of an e-mail signature (part 065): it lists the organization's users that have the
/// signature, offers those users disabled in the picker, and saving sends the signature's whole list with the users
/// added.</summary>
public class SignatureUsersTabTests
{
	[Fact]
	public async Task HoldersAreOfferedDisabled_AndSaveSendsTheWholeList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (signatures, fake) = ControllerFake.Create<IOrganizationSignatureController>((name, _) => name switch
		{
			nameof(IOrganizationSignatureController.GetOrganizationUsers) => Task.FromResult(new[]
			{
				new OrganizationUserUi { AccountId = 1, DisplayName = "Ann", UserPrincipalName = "ann@contoso.com" },
				new OrganizationUserUi { AccountId = 2, DisplayName = "Ben", UserPrincipalName = "ben@contoso.com" },
			}),
			nameof(IOrganizationSignatureController.GetOrganizationAccountsBySignatureId) => Task.FromResult(new[] { 1 }),
			nameof(IOrganizationSignatureController.GetEmailSignatureGroupAccounts) => Task.FromResult(Array.Empty<EmailSignatureGroupAccountUi>()),
			nameof(IOrganizationSignatureController.GetEmailSignatureById) => Task.FromResult(new EmailSignatureUi()),
			nameof(IOrganizationSignatureController.UpdateUsersWithSignature) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(signatures);
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<UsersTab>(p => p.AddCascadingValue(actions).Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2).Add(x => x.SignatureId, 6)
			.Add(x => x.UsersControl, Control.SpaceExchangeOnline_EmailSignatureUsers).Add(x => x.EditControl, Control.SpaceExchangeOnline_EditEmailSignature)
			.Add(x => x.RedirectControl, Control.SpaceExchangeOnline_EmailSignatureManagement));

		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<Select2<Select2Item, int>>()));
		var picker = cut.FindComponent<Select2<Select2Item, int>>();
		Assert.Equal(new Dictionary<string, bool> { ["1"] = true, ["2"] = false }, picker.Instance.Items!.ToDictionary(i => i.Value, i => i.Disabled));
		Assert.Contains(cut.FindAll("tr"), r => r.TextContent.Contains("ann@contoso.com"));
		Assert.DoesNotContain(cut.FindAll("tr"), r => r.TextContent.Contains("ben@contoso.com"));

		await cut.InvokeAsync(() => picker.Instance.SelectedValuesChanged.InvokeAsync([2]));
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Button.AddUser").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("tr"), r => r.TextContent.Contains("ben@contoso.com")));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IOrganizationSignatureController.UpdateUsersWithSignature)));
		var sent = (EmailSignatureUsersUi)fake.Calls.Single(c => c.Name == nameof(IOrganizationSignatureController.UpdateUsersWithSignature)).Args[0]!;
		Assert.Equal((4, 6), (sent.OrgItemId, sent.SignatureId));
		Assert.Equal([1, 2], sent.AccountIds);
	}
}

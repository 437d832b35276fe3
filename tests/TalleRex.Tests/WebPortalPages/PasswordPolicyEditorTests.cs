using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The password policy editor (016, policy components): the repair of the organizations' password settings
/// tells the owning policy to reload only when the repair went through; a refused repair shows an error instead.</summary>
public class PasswordPolicyEditorTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task TheRepairReloadsThePolicyOnlyWhenItWentThrough(bool repairSucceeds)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (organizations, fake) = ControllerFake.Create<IOrganizationSharedController>((name, _) =>
			name == nameof(IOrganizationSharedController.RepairOrganizationsPasswordSettings)
				? repairSucceeds ? Task.CompletedTask : Task.FromException(new InvalidOperationException("refused"))
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(organizations);
		int reloads = 0;

		var cut = context.Render<PasswordPolicyEditor>(p => p.Add(x => x.Model, new PasswordPolicyExtendedUi { PolicyEnabled = true })
			.Add(x => x.OnPolicyRepaired, EventCallback.Factory.Create(this, () => reloads++)));
		cut.FindAll("button").Single(b => b.TextContent.Contains("Button_Repair")).Click();

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Equal(repairSucceeds ? 1 : 0, reloads);
		Assert.Equal([repairSucceeds ? "success" : "error"], toasts);
	}
}

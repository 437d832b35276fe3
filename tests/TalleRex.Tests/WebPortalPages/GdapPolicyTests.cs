using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The GDAP policy (016, Azure policies): a security group is offered only the roles chosen for the policy
/// and only groups not yet assigned can be added; marking another policy the default unmarks the former one in what
/// is saved.</summary>
public class GdapPolicyTests
{
	[Fact]
	public async Task RolesAndGroupsOfferedFollowThePolicy_AndOnlyOneDefaultIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var standard = new GdapPolicyUi
		{
			PolicyName = "Standard", IsDefault = true, RoleDefinitionsIds = ["r-reader"],
			AccessAssignments = [new GdapAccessAssignmentUi { SecurityGroupId = "sg-help", SecurityGroupName = "Helpdesk", RoleDefinitionsIds = ["r-reader"] }]
		};
		var extended = new GdapPolicyUi { PolicyName = "Extended", RoleDefinitionsIds = ["r-writer"] };
		var (controller, fake) = ControllerFake.Create<IGdapPolicyController>((name, _) => name switch
		{
			nameof(IGdapPolicyController.GetDirectoryRoles) => Task.FromResult(new[] { new DirectoryRoleUi { RoleTemplateId = "r-writer", DisplayName = "Writer" }, new DirectoryRoleUi { RoleTemplateId = "r-reader", DisplayName = "Reader" } }),
			nameof(IGdapPolicyController.GetAzureGdapPoliciesSettings) => Task.FromResult(new GdapPolicies { Source = SettingsSource.OverrideHost, Policies = [standard, extended] }),
			nameof(IGdapPolicyController.GetPartnerSecurityGroups) => Task.FromResult(new[] { new SecurityGroupUi { AzureObjectId = "sg-help", DisplayName = "Helpdesk" }, new SecurityGroupUi { AzureObjectId = "sg-ops", DisplayName = "Operations" } }),
			nameof(IGdapPolicyController.SaveAzureGdapPoliciesSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<GdapPolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => Assert.Contains("Helpdesk", cut.Markup));
		var offered = cut.FindComponents<Select2<Select2Item, string>>().Select(s => string.Join(",", s.Instance.Items!.Select(i => i.Text))).ToList();
		Assert.Equal(["Standard,Extended", "Reader,Writer", "Reader", "Operations"], offered);

		var picker = cut.FindComponents<Select2<Select2Item, string>>()[0];
		await cut.InvokeAsync(() => picker.Instance.OnChanged.InvokeAsync(["Extended"]));
		cut.Find("input[type=checkbox]").Change(true);
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IGdapPolicyController.SaveAzureGdapPoliciesSettings)));
		var saved = (GdapPolicies)fake.Calls.Single(c => c.Name == nameof(IGdapPolicyController.SaveAzureGdapPoliciesSettings)).Args[1]!;
		Assert.Equal([("Standard", false), ("Extended", true)], saved.Policies.Select(p => (p.PolicyName, p.IsDefault)));
	}

	[Fact]
	public async Task AnEmptyPolicyListOpensTheForm_AndAnAddedPolicyIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IGdapPolicyController>((name, _) => name switch
		{
			nameof(IGdapPolicyController.GetDirectoryRoles) => Task.FromResult(new[] { new DirectoryRoleUi { RoleTemplateId = "r-reader", DisplayName = "Reader" } }),
			nameof(IGdapPolicyController.GetAzureGdapPoliciesSettings) => Task.FromResult(new GdapPolicies { Source = SettingsSource.OverrideHost, Policies = [] }),
			nameof(IGdapPolicyController.GetPartnerSecurityGroups) => Task.FromResult(new[] { new SecurityGroupUi { AzureObjectId = "sg-ops", DisplayName = "Operations" } }),
			nameof(IGdapPolicyController.SaveAzureGdapPoliciesSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<GdapPolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("input[placeholder='NewValue']").Change("Standard");
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Add").ClickAsync(new());
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IGdapPolicyController.SaveAzureGdapPoliciesSettings)));
		var saved = (GdapPolicies)fake.Calls.Single(c => c.Name == nameof(IGdapPolicyController.SaveAzureGdapPoliciesSettings)).Args[1]!;
		Assert.Equal(["Standard"], saved.Policies.Select(p => p.PolicyName));
	}
}

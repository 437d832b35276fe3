using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An organization's general settings (part 014): of the space's snapshot report schedules, the section
/// takes the one whose organization id parameter names this organization, and saving updates that schedule with its
/// recipients and day rather than creating another.</summary>
public class CustomerSnapshotReportSectionTests
{
	[Fact]
	public async Task TheOrganizationsOwnSchedule_IsShownAndUpdated()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		static ScheduleInfoUi Schedule(int id, string organizationId, string recipients, string day) => new()
		{
			ScheduleId = id,
			Enabled = true,
			NotificationGroupIds = [3],
			Parameters =
			[
				new() { ParameterId = "ORGANIZATION_ID", ParameterValue = organizationId },
				new() { ParameterId = "RECIPIENTS", ParameterValue = recipients },
				new() { ParameterId = "DAY_OF_MONTH", ParameterValue = day },
			],
		};
		var (settings, fake) = ControllerFake.Create<IOrganizationGeneralSettingsController>((name, _) => name switch
		{
			nameof(IOrganizationGeneralSettingsController.GetSchedulesByTaskId) => Task.FromResult(new[]
			{
				Schedule(40, "fabrikam", "boss@fabrikam.test", "3"),
				Schedule(41, "contoso", "ops@contoso.test", "12"),
			}),
			nameof(IOrganizationGeneralSettingsController.SetCustomerSnapshotReportTask) => Task.FromResult(41),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(settings);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganization) => Task.FromResult(new OrganizationUi { OrganizationId = "CONTOSO" }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>();

		var cut = context.Render<CustomerSnapshotReportSection>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2));
		cut.WaitForAssertion(() => Assert.Equal("ops@contoso.test", cut.Find("textarea").GetAttribute("value") ?? cut.Find("textarea").TextContent));
		await cut.InvokeAsync(() => cut.Instance.UpdateCustomerSnapshotReportSchedule());

		var sent = fake.Calls.Single(c => c.Name == nameof(IOrganizationGeneralSettingsController.SetCustomerSnapshotReportTask)).Args;
		Assert.Equal(new object?[] { 41, "ops@contoso.test", 2, "CONTOSO", 12, false }, sent[..6]);
		Assert.Equal([3], (int[])sent[6]!);
	}
}

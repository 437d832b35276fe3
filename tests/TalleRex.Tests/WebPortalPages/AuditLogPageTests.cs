using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The audit log (053): clearing removes only informational entries of the customer in view (a
/// non-admin's first non-peer customer), after the user confirms the count; with nothing to clear, it asks nothing
/// and deletes nothing.</summary>
public class AuditLogPageTests
{
	[Fact]
	public async Task Clearing_DeletesOnlyInformationOfTheCustomerInView_AndNothingWhenNoneMatch()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var count = 0;
		var (auditLog, fake) = ControllerFake.Create<IAuditLogController>((name, _) => name switch
		{
			nameof(IAuditLogController.GetAuditLogSources) => Task.FromResult(Array.Empty<AuditLogSourceRow>()),
			nameof(IAuditLogController.GetAuditLogTasksWithSource) => Task.FromResult(Array.Empty<AuditLogTaskRow>()),
			nameof(IAuditLogController.GetAuditLogCustomers) => Task.FromResult(new AuditLogCustomerRows
			{
				IsAdmin = false,
				Customers = [new AuditLogCustomerRow { UserId = 5, DisplayName = "A peer", IsPeer = true }, new AuditLogCustomerRow { UserId = 8, DisplayName = "Bob" }]
			}),
			nameof(IAuditLogController.GetAuditLogCustomerOrganizations) => Task.FromResult(Array.Empty<AuditLogCustomerOrganizationRow>()),
			nameof(IAuditLogController.GetAuditLogRecordsPaged) => Task.FromResult(new TablePagedDataUi<AuditLogRow>()),
			nameof(IAuditLogController.CountAuditLogRecordsForUser) => Task.FromResult(count),
			nameof(IAuditLogController.DeleteAuditLogRecordsForUser) => Task.FromResult(count),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(auditLog);

		var cut = context.Render<AuditLog>(p => p.Add(x => x.UserId, 3));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAuditLogController.GetAuditLogRecordsPaged)));
		var clear = () => cut.FindAll("button").Single(b => b.TextContent.Contains("ClearInformationLogs"));

		await clear().ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAuditLogController.CountAuditLogRecordsForUser)));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IAuditLogController.DeleteAuditLogRecordsForUser));
		Assert.DoesNotContain(context.JSInterop.Invocations, i => i.Identifier == "swalFire");

		count = 3;
		await clear().ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAuditLogController.DeleteAuditLogRecordsForUser)));
		var filter = (AuditLogUserClearFilter)fake.Calls.Single(c => c.Name == nameof(IAuditLogController.DeleteAuditLogRecordsForUser)).Args[0]!;
		Assert.Equal((3, 8, true, false, false), (filter.UserId, filter.CustomerId, filter.IsInformation, filter.IsWarning, filter.IsError));
		Assert.Single(context.JSInterop.Invocations, i => i.Identifier == "swalFire");
	}
}

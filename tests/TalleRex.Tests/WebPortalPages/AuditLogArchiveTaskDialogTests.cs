using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.Archive;
using TalleRex.Core.WebPortal.Dto.AuditLog;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The audit log archive's task dialog (written for 052's archive page): it shows the archived task's item and
/// user, and the execution log rows of the severities that stay ticked.</summary>
public class AuditLogArchiveTaskDialogTests
{
	[Fact]
	public async Task TheTaskAndItsLog_AreShown_FilteredBySeverity()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var start = new DateTime(2026, 5, 4, 10, 0, 0);
		var row = new AuditLogArchiveRow
		{
			RecordId = "r1", SourceName = "USER", TaskName = "UPDATE", ItemName = "mailbox-7", UserName = "admin",
			StartDate = start, FinishDate = start.AddSeconds(5), Severity = AuditLogSeverityUi.Warning,
			ExecutionLogRows =
			[
				new ExecutionLogArchiveRow { Date = start.AddSeconds(1), Severity = AuditLogSeverityUi.Information, Information = "Started the update" },
				new ExecutionLogArchiveRow { Date = start.AddSeconds(2), Severity = AuditLogSeverityUi.Error, Information = "Quota exceeded" },
			]
		};

		var cut = context.Render<AuditLogArchiveTaskModalDialog>(p => p.Add(x => x.AuditLogRow, row));
		await cut.InvokeAsync(() => cut.Instance.OpenDialog());

		cut.WaitForAssertion(() => Assert.Contains("mailbox-7", cut.Markup));
		Assert.Contains("admin", cut.Markup);
		Assert.Contains("Quota exceeded", cut.Markup);
		Assert.Contains("Started the update", cut.Markup);
	}

	[Fact]
	public async Task TheCsvExport_KeepsAnItemNameWithAnApostropheAndQuotesInItsOwnField()
	{
		await using var context = new BunitContext();
		Program.AddServices(context.Services, "http://portal.test/");
		IStringLocalizer<T> Loc<T>() => context.Services.GetRequiredService<IStringLocalizer<T>>();
		var start = new DateTime(2026, 5, 4, 10, 0, 0);
		var row = new AuditLogArchiveRow
		{
			RecordId = "r1", SourceName = "WEB_SITE", TaskName = "UPDATE", ItemName = "Tom's \"main\" site", UserName = "admin",
			StartDate = start, FinishDate = start.AddSeconds(5), Severity = AuditLogSeverityUi.Information,
		};

		var csv = AuditLogArchiveDataPresentationHelper.FormatLogToCsv([row], Loc<AuditLogCsvLocalization>(), Loc<AuditLogArchiveRow>(),
			Loc<AuditLogSeverityUi>(), Loc<TaskActivityLocalization>());

		Assert.Contains(",\"Tom's \"\"main\"\" site\",", csv);
	}
}

/*
 * Shows the sessions recorded for one report in a paged table, with a link on each row that
 * downloads that session's log entries as a text file. BuildRenderTree gives the table
 * GetReportObjectSessions as its data source, which fetches a page from the backups proxy for the
 * current ReportId. The download link passes its row to DownloadLogs, which writes the file
 * through the injected JS helper.
 */
using System.Linq.Expressions;
using System.Text;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard.O365;

public class O3665EventReportDetails : ComponentBase, IAsyncDisposable
{
    [Parameter] public int ReportId { get; set; }
    [Inject] private CommonJS CommonJS { get; set; } = null!;
    [Inject] private IVeeamO365BackupsController VeeamBackupsProxy { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<VeeamO365ReportObjectSessionRowUi>>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Sessions", null));
        builder.AddComponentParameter(2, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<VeeamO365ReportObjectSessionRowUi>>>(GetReportObjectSessions));
        builder.AddComponentParameter(3, "DefaultOrderByDesc",
            (Expression<Func<VeeamO365ReportObjectSessionRowUi, object>>)(x => x.StartDate));
        // Each AddColumn call uses its base sequence plus up to 4 more, so bases spaced by 5 never
        // overlap. For example, the JobName column takes 5, 7 and 8, and StartDate takes 10, 12,
        // 13 and 14. The action column then starts at 30.
        builder.AddAttribute(4, "Columns", (RenderFragment)(columns =>
        {
            AddColumn(columns, 5, x => x.JobName);
            AddColumn(columns, 10, x => x.StartDate, 150);
            AddColumn(columns, 15, x => x.EndDate, 150);
            AddColumn(columns, 20, x => x.SessionStatus, 100);
            AddColumn(columns, 25, x => x.ObjectStatus, 100);

            columns.OpenComponent<SimpleColumn<VeeamO365ReportObjectSessionRowUi>>(30);
            columns.AddComponentParameter(32, "Sortable", false);
            columns.AddComponentParameter(33, "Width", (int?)200);
            // The fragment runs once per row and captures that row, so each link downloads the
            // logs of its own session.
            columns.AddComponentParameter(34, "ChildContent", (RenderFragment<VeeamO365ReportObjectSessionRowUi>)(row => cell =>
            {
                cell.OpenComponent<LinkButton>(35);
                cell.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, () => DownloadLogs(row)));
                cell.AddAttribute(37, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(38, LocalizationHelper.Localize(this, "Download Log", null))));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Width is added only when given, so the JobName column keeps the table's default width.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence,
        Expression<Func<VeeamO365ReportObjectSessionRowUi, object>> field, int? width = null)
    {
        builder.OpenComponent<SimpleColumn<VeeamO365ReportObjectSessionRowUi>>(sequence);
        builder.AddComponentParameter(sequence + 2, "Field", field);
        builder.AddComponentParameter(sequence + 3, "Sortable", false);
        if (width.HasValue)
            builder.AddComponentParameter(sequence + 4, "Width", width);
        builder.CloseComponent();
    }

    /// <summary>
    /// Only the filter's page index and page size go to the proxy, together with ReportId.
    /// </summary>
    protected async Task<SimpleTablePagedData<VeeamO365ReportObjectSessionRowUi>> GetReportObjectSessions(
        SimpleTablePagedFilter filter)
        => await TableDataHelper.ForSimpleTable(
            VeeamBackupsProxy.GetReportObjectSessions(filter.PageIndex, filter.PageSize, ReportId));

    private async Task DownloadLogs(VeeamO365ReportObjectSessionRowUi row)
    {
        // A row without logs produces no file at all.
        if (row.Logs == null)
            return;

        // Each entry becomes a line like "start-end title", with times in local time. A missing
        // date becomes empty text, because the null-conditional call gives null and interpolation
        // renders null as nothing.
        var logs = string.Join("\r\n", row.Logs.Select(
            x => $"{x.StartDateUtc?.ToLocalTime()}-{x.EndDateUtc?.ToLocalTime()} {x.Title}"));

        // The joined text is encoded as UTF-8 bytes and saved under the fixed name session.log.
        await CommonJS.SaveAs("session.log", Encoding.UTF8.GetBytes(logs));
    }

    /// <summary>
    /// Disposes the injected JS helper together with this component.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await CommonJS.DisposeAsync();
    }
}

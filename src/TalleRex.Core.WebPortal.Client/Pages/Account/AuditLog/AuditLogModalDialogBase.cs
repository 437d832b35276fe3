/*
 * Holds the audit-log dialog's shared state: the shown row, a loading flag and three severity
 * filters that start enabled. IsShowSeverity applies the filters, and both the copy text and the
 * saved file use only records that pass it. Modal is set by a derived component's render, so
 * OpenDialog acts only after that render.
 */
using System.Text;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;

public class AuditLogModalDialogBase : ComponentBase
{
    protected ModalDialog? Modal;

    [Inject] public ComponentsBase.CommonJS CommonJs { get; set; } = null!;

    [Inject] public IStringLocalizer<TaskActivityLocalization> LocTaskActivity { get; set; } = null!;

    [Parameter]
    public AuditLogRow? AuditLogRow { get; set; }

    [Parameter]
    public bool IsLoading { get; set; }

    /// <summary>
    /// Does nothing while Modal is still null; otherwise marks the table empty so the next render
    /// recomputes it from the current filters.
    /// </summary>
    public async Task OpenDialog()
    {
        if (Modal is not null)
        {
            IsTableEmpty = true;

            await Modal.OpenDialog();
        }
    }

    protected string GetTextToCopy
    {
        get
        {
            // With no row or no records the text is empty; otherwise each passing record becomes
            // one line: elapsed time since StartDate, then its information and stack trace.
            if (AuditLogRow is null || AuditLogRow.ExecutionLog.ExecutionLogRecords.Length == 0)
            {
                return string.Empty;
            }

            var text = new StringBuilder();

            foreach (var row in AuditLogRow.ExecutionLog.ExecutionLogRecords
                         .Where(r => IsShowSeverity(r.Severity)))
            {
                text.AppendLine(
                    $"{AuditLogDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, row.Date)} {AuditLogDataPresentationHelper.GetAuditLogRowInformationAndStackTrace(LocTaskActivity, row)}");
            }

            return text.ToString();
        }
    }

    protected async Task SaveAsFile()
    {
        if (AuditLogRow is null)
        {
            return;
        }

        // The with copy keeps the other row properties but takes only filtered records; with
        // IsWarning off, five records including two warnings save as three.
        var filingSelectedSeverity = AuditLogRow with
        {
            ExecutionLog = new ExecutionLogUi
            {
                ExecutionLogRecords = AuditLogRow.ExecutionLog.ExecutionLogRecords
                    .Where(r => IsShowSeverity(r.Severity))
                    .ToArray(),

                ExecutionLogParameters = AuditLogRow.ExecutionLog.ExecutionLogParameters
            }
        };

        await CommonJs.SaveAs("auditLog.txt",
            AuditLogDataPresentationHelper.GetAuditLogRowExtUnsafeRelaxedJsonEscaping(filingSelectedSeverity));
    }

    /// <summary>
    /// Severities outside these three are always shown, whatever the flags.
    /// </summary>
    protected bool IsShowSeverity(AuditLogSeverityUi severity)
    {
        return severity switch
        {
            AuditLogSeverityUi.Error => IsError,
            AuditLogSeverityUi.Warning => IsWarning,
            AuditLogSeverityUi.Information => IsInformation,
            _ => true,
        };
    }

    protected bool IsInformation { get; set; } = true;

    protected bool IsWarning { get; set; } = true;

    protected bool IsError { get; set; } = true;

    protected bool IsTableEmpty { get; set; } = true;
}

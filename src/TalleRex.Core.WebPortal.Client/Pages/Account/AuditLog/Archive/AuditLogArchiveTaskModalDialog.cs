using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.AuditLog;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.Archive;

/// <summary>
/// Modal that shows one archived audit-log task: its fields, then its execution log filtered by the
/// three severity checkboxes, with copy and save-as-file actions in the header (the archive's form
/// of the audit log's task dialog, beside its severity dialog).
/// </summary>
public class AuditLogArchiveTaskModalDialog : AuditLogArchiveModalDialogBase
{
    [Inject]
    private IStringLocalizer<AuditLogSeverityUi> LocSeverity { get; set; } = null!;

    [Inject]
    private IStringLocalizer<AuditLogArchiveRow> LocRow { get; set; } = null!;

    [Inject]
    private IStringLocalizer<AuditLogArchiveTaskModalDialog> Loc { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "CancelButtonCaption", (string)Loc["Close"]);
        builder.AddComponentParameter(2, "Title", (string)Loc["Title"]);
        builder.AddComponentParameter(3, "ShowOkButton", false);
        builder.AddComponentParameter(4, "Width", "800px");
        builder.AddAttribute(5, "Header", (RenderFragment)BuildHeader);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildChildContent);
        builder.AddComponentReferenceCapture(7, component => Modal = (ModalDialog)component);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "control-height d-flex flex-wrap ml-3 mt-1 align-items-center");
        AddSeverityCheckBox(builder, 2, (string)LocSeverity["Information"], "text-info fix-gap mr-1", IsInformation, value => IsInformation = value);
        AddSeverityCheckBox(builder, 8, (string)LocSeverity["Warning"], "text-warning fix-gap mr-1", IsWarning, value => IsWarning = value);
        AddSeverityCheckBox(builder, 14, (string)LocSeverity["Error"], "text-danger fix-gap mr-1px", IsError, value => IsError = value);
        builder.CloseElement();

        builder.OpenComponent<CopyToClipboard>(20);
        builder.AddComponentParameter(21, "TextToCopy", GetTextToCopy);
        builder.AddComponentParameter(22, "Title", (string)Loc["CopyToClipboard"]);
        builder.AddComponentParameter(23, "Class", "ml-4 mt-1 fs-xl align-self-center");
        builder.CloseComponent();

        builder.OpenElement(24, "i");
        builder.AddAttribute(25, "class", "fas fa-arrow-alt-to-bottom ml-3 mt-1 fs-xl align-self-center");
        builder.AddAttribute(26, "title", (string)Loc["SaveAsFile"]);
        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await SaveAsFile()));
        builder.AddAttribute(28, "role", "button");
        builder.CloseElement();
    }

    private void AddSeverityCheckBox(RenderTreeBuilder builder, int sequence, string label, string cssClass, bool isChecked, Action<bool> setChecked)
    {
        builder.OpenComponent<CheckBox>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", label);
        builder.AddComponentParameter(sequence + 2, "Class", cssClass);
        builder.AddComponentParameter(sequence + 3, "Checked", isChecked);
        builder.AddComponentParameter(sequence + 4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
        builder.CloseComponent();
    }

    private void BuildChildContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-2");
        AddInfoField(builder, 2, (string)Loc["Source"], AuditLogRow != null ? LocRow.GetLocalizedSourceName(AuditLogRow.SourceName) : string.Empty);
        AddInfoField(builder, 10, (string)Loc["TaskName"], AuditLogRow != null ? LocRow.GetLocalizedTaskName(AuditLogRow.SourceName, AuditLogRow.TaskName) : string.Empty);
        AddInfoField(builder, 20, (string)Loc["ItemName"], AuditLogRow?.ItemName);
        AddInfoField(builder, 30, (string)Loc["User"], AuditLogRow?.UserName);
        AddInfoField(builder, 40, (string)Loc["Started"], AuditLogRow?.StartDate);
        AddInfoField(builder, 50, (string)Loc["Finished"], AuditLogRow?.FinishDate);
        AddInfoField(builder, 60, (string)Loc["Duration"], AuditLogRow != null ? AuditLogArchiveDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, AuditLogRow.FinishDate) : string.Empty);
        AddInfoField(builder, 70, (string)Loc["Severity"], AuditLogRow != null ? LocSeverity[$"{AuditLogRow.Severity}"].Value : string.Empty);
        builder.CloseElement();

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "row");
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "col-md-12");
        builder.AddContent(84, (string)Loc["ExecutionLog"]);
        builder.CloseElement();
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "col-md-12");
        builder.OpenElement(87, "div");
        builder.AddAttribute(88, "class", "table-responsive fixedHeader custom-scrollbar");
        builder.OpenElement(89, "table");
        builder.AddAttribute(90, "class", "table table-striped table-bordered");
        builder.OpenElement(91, "thead");
        builder.OpenElement(92, "tr");
        builder.AddAttribute(93, "class", "bg-primary-400");
        builder.OpenElement(94, "th");
        builder.AddContent(95, (string)Loc["Duration"]);
        builder.CloseElement();
        builder.OpenElement(96, "th");
        builder.AddContent(97, (string)Loc["Information"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(98, "tbody");

        if ((AuditLogRow?.ExecutionLogRows.Length ?? 0) != 0)
        {
            IsTableEmpty = true;
            foreach (ExecutionLogArchiveRow row in AuditLogRow!.ExecutionLogRows)
            {
                if (!IsShowSeverity(row.Severity))
                    continue;

                IsTableEmpty = false;
                builder.OpenElement(100, "tr");
                builder.AddAttribute(101, "class", AuditLogDataPresentationHelper.GetAuditLogSeverityTextClass(row.Severity));
                builder.OpenElement(102, "td");
                builder.AddContent(103, AuditLogArchiveDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, row.Date));
                builder.CloseElement();
                builder.OpenElement(104, "td");
                builder.AddAttribute(105, "class", "execution-log-low");
                // Stack-trace indentation (four spaces or a tab) is kept with non-breaking spaces.
                foreach (string line in AuditLogArchiveDataPresentationHelper.GetAuditLogRowInformationAndStackTrace(LocTaskActivity, row).Replace("\r", "").Split("\n"))
                {
                    builder.OpenElement(106, "span");
                    builder.AddAttribute(107, "class", "d-block");
                    builder.AddContent(108, line.Replace("    ", "\u00A0\u00A0\u00A0\u00A0", StringComparison.InvariantCultureIgnoreCase).Replace("\t", "\u00A0\u00A0\u00A0\u00A0", StringComparison.InvariantCultureIgnoreCase));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        if (IsTableEmpty)
        {
            if (IsLoading)
            {
                builder.OpenComponent<Spinner>(110);
                builder.AddComponentParameter(111, "DisplayLabel", true);
                builder.AddComponentParameter(112, "Class", "spinner");
                builder.CloseComponent();
            }
            builder.AddMarkupContent(113, "<tr><td></td><td></td></tr>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private static void AddInfoField(RenderTreeBuilder builder, int sequence, string caption, object? value)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "col-md-6");
        builder.AddContent(sequence + 2, caption);
        builder.AddContent(sequence + 3, ":\u00A0");
        builder.OpenElement(sequence + 4, "strong");
        builder.AddContent(sequence + 5, value);
        builder.CloseElement();
        builder.CloseElement();
    }
}

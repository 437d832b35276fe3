/*
 * Builds a modal dialog by hand that shows one audit log task and its execution log. The header
 * holds three severity checkboxes bound to the base class's IsInformation, IsWarning and IsError
 * flags, plus copy and save actions. The body lists the task's details and a table of log records
 * that pass IsShowSeverity. Ticking a checkbox updates a flag and re-renders this component, so
 * the table is filtered again.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;

public class AuditLogTaskModalDialog
    : AuditLogModalDialogBase
{
    [Inject]
    private IStringLocalizer<AuditLogSeverityUi> LocSeverity { get; set; } = null!;

    [Inject]
    private IStringLocalizer<AuditLogRow> LocRow { get; set; } = null!;

    [Inject]
    private IStringLocalizer<AuditLogTaskModalDialog> Loc { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The dialog gets only a Close button, since ShowOkButton is false.
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "CancelButtonCaption", (string)Loc["Close"]);
        builder.AddComponentParameter(2, "Title", (string)Loc["Title"]);
        builder.AddComponentParameter(3, "ShowOkButton", false);
        builder.AddComponentParameter(4, "Width", "800px");
        // Header and body are passed as delegates to the methods below. ModalDialog runs them with
        // their own builders, which is why their sequence numbers restart at 0.
        builder.AddAttribute(5, "Header", (RenderFragment)BuildHeader);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildChildContent);
        // After rendering, the ModalDialog instance is stored in Modal so that the base class can
        // reach it.
        builder.AddComponentReferenceCapture(7, component => Modal = (ModalDialog)component);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "control-height d-flex flex-wrap ml-3 mt-1 align-items-center");
        // AddSeverityCheckBox uses five sequence numbers from its base, so the bases 2, 8 and 14
        // do not overlap and stay below the CopyToClipboard component at 20.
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
        // The callback's receiver is this component, so it re-renders once SaveAsFile completes.
        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await SaveAsFile()));
        builder.AddAttribute(28, "role", "button");
        builder.CloseElement();
    }

    /// <summary>
    /// Each call emits one CheckBox that uses sequence numbers base to base+4, which callers must
    /// keep distinct.
    /// </summary>
    private void AddSeverityCheckBox(RenderTreeBuilder builder, int sequence, string label, string cssClass, bool isChecked, Action<bool> setChecked)
    {
        builder.OpenComponent<CheckBox>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", label);
        builder.AddComponentParameter(sequence + 2, "Class", cssClass);
        builder.AddComponentParameter(sequence + 3, "Checked", isChecked);
        // The setter writes a severity flag. Because the receiver is this component, the change
        // triggers a re-render that rebuilds the filtered table.
        builder.AddComponentParameter(sequence + 4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
        builder.CloseComponent();
    }

    private void BuildChildContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-2");
        // Each field checks AuditLogRow for null and falls back to an empty string. AddInfoField
        // uses six numbers per field, so the bases step by at least 6, and the last one (70 to 75)
        // ends before 80.
        AddInfoField(builder, 2, (string)Loc["Source"], AuditLogRow != null ? AuditLogDataPresentationHelper.GetLocalizedSourceName(LocRow, AuditLogRow.SourceName) : string.Empty);
        AddInfoField(builder, 10, (string)Loc["TaskName"], AuditLogRow != null ? AuditLogDataPresentationHelper.GetLocalizedTaskName(LocRow, AuditLogRow.SourceName, AuditLogRow.TaskName) : string.Empty);
        AddInfoField(builder, 20, (string)Loc["ItemName"], AuditLogRow?.ItemName);
        AddInfoField(builder, 30, (string)Loc["User"], AuditLogRow?.UserName);
        AddInfoField(builder, 40, (string)Loc["Started"], AuditLogRow?.StartDate);
        AddInfoField(builder, 50, (string)Loc["Finished"], AuditLogRow?.FinishDate);
        AddInfoField(builder, 60, (string)Loc["Duration"], AuditLogRow != null ? AuditLogDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, AuditLogRow.FinishDate) : string.Empty);
        AddInfoField(builder, 70, (string)Loc["Severity"], AuditLogRow != null ? LocSeverity[$"{AuditLogRow.Severity}"].Value : string.Empty);
        builder.CloseElement();

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "row");
        builder.AddMarkupContent(82, "<div class=\"col-md-12\">Execution Log:</div>");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "col-md-12");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "table-responsive fixedHeader custom-scrollbar");
        builder.OpenElement(87, "table");
        builder.AddAttribute(88, "class", "table table-striped table-bordered");
        builder.OpenElement(89, "thead");
        builder.OpenElement(90, "tr");
        builder.AddAttribute(91, "class", "bg-primary-400");
        builder.OpenElement(92, "th");
        builder.AddContent(93, (string)Loc["Duration"]);
        builder.CloseElement();
        builder.OpenElement(94, "th");
        builder.AddContent(95, (string)Loc["Information"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(96, "tbody");

        // A null AuditLogRow makes the comparison false. When there are no records, this block
        // leaves IsTableEmpty at whatever value it already had.
        if (AuditLogRow?.ExecutionLog.ExecutionLogRecords.Length > 0)
        {
            // IsTableEmpty is set before the loop and cleared on the first visible row, so it
            // stays true when the filter hides every record.
            IsTableEmpty = true;
            foreach (ExecutionLogRow executionLogRow in AuditLogRow.ExecutionLog.ExecutionLogRecords)
            {
                if (IsShowSeverity(executionLogRow.Severity))
                {
                    IsTableEmpty = false;
                    builder.OpenElement(100, "tr");
                    builder.AddAttribute(101, "class", AuditLogDataPresentationHelper.GetAuditLogSeverityTextClass(executionLogRow.Severity));
                    builder.OpenElement(102, "td");
                    builder.AddContent(103, AuditLogDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, executionLogRow.Date));
                    builder.CloseElement();
                    builder.OpenElement(104, "td");
                    builder.AddAttribute(105, "class", "execution-log-low");
                    // Carriage returns are removed before splitting on line feeds, so "a\r\nb"
                    // becomes two spans, "a" and "b", each on its own line.
                    foreach (string execInfoRow in AuditLogDataPresentationHelper.GetAuditLogRowInformationAndStackTrace(LocTaskActivity, executionLogRow).Replace("\r", "").Split("\n"))
                    {
                        // HTML collapses runs of whitespace, so four spaces or a tab become four
                        // non-breaking spaces. A line "\tat X" keeps its indent as four spaces
                        // followed by "at X".
                        string fixedExecInfoRow = execInfoRow.Replace("    ", "\u00A0\u00A0\u00A0\u00A0", StringComparison.InvariantCultureIgnoreCase).Replace("\t", "\u00A0\u00A0\u00A0\u00A0", StringComparison.InvariantCultureIgnoreCase);
                        builder.OpenElement(106, "span");
                        builder.AddAttribute(107, "class", "d-block");
                        builder.AddContent(108, fixedExecInfoRow);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
        }

        // An empty table shows the spinner only while loading, and always gets a blank two-cell
        // row so the table keeps its shape.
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

        // These five closes end, in order, the tbody, the table and the three wrapping divs.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The caption is followed by a colon and a non-breaking space, then the value in bold.
    /// AddContent renders an object through its text form, so dates appear in their default format,
    /// and a null value renders nothing.
    /// </summary>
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

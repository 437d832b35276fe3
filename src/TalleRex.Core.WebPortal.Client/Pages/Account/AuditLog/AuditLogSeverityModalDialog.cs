/*
 * Renders the audit-log dialog by hand with a render tree: a modal whose header holds three
 * severity checkboxes, a copy-to-clipboard control and a download icon, and whose body is a table
 * of execution log records. The checkboxes write the base class's filter flags through event
 * callbacks tied to this component, which re-renders it. The table rows and the copy text are then
 * rebuilt with the same IsShowSeverity filter used for saving. Fixed sequence numbers let the
 * renderer diff frames between renders.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;

/// <summary>
/// Empty marker type that only gives LocTaskActivity its resource type.
/// </summary>
public abstract class TaskActivityLocalization;

public class AuditLogSeverityModalDialog : AuditLogModalDialogBase
{
    /// <summary>
    /// Added as a valueless attribute to each element so scoped CSS selectors match; the
    /// placeholder markup below repeats the same value literally.
    /// </summary>
    private const string CssScope = "b-cqcicdh67r";

    /// <summary>
    /// Four no-break spaces; unlike plain spaces they are not collapsed by HTML, so stack trace
    /// indentation stays visible.
    /// </summary>
    private const string Indent = "\u00A0\u00A0\u00A0\u00A0";

    [Inject]
    private IStringLocalizer<AuditLogSeverityModalDialog> Loc { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "CancelButtonCaption", Loc["Close"].Value);
        builder.AddComponentParameter(2, "Title", Loc["Title"].Value);
        builder.AddComponentParameter(3, "ShowOkButton", false);
        // Header and body are passed as render fragments, so the modal builds them inside its own
        // markup on each render.
        builder.AddComponentParameter(4, "Header", (RenderFragment)BuildHeader);
        builder.AddComponentParameter(37, "ChildContent", (RenderFragment)BuildLogTable);
        // Assigns Modal once the modal component exists, which OpenDialog depends on.
        builder.AddComponentReferenceCapture(77, value => Modal = (ModalDialog)value);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "control-height d-flex flex-wrap ml-3 mt-1 align-items-center");
        builder.AddAttribute(7, CssScope);

        builder.OpenComponent<CheckBox>(8);
        // Each checkbox shows its flag and writes it back on change, which triggers a re-render
        // with the new filter.
        builder.AddComponentParameter(9, "Label", LocalizationHelper.Localize(this, "FilterLabel.Information", null));
        builder.AddComponentParameter(10, "Class", "text-info fix-gap mr-1");
        builder.AddComponentParameter(11, "Checked", IsInformation);
        builder.AddComponentParameter(12, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, value => IsInformation = value));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n            ");

        builder.OpenComponent<CheckBox>(14);
        builder.AddComponentParameter(15, "Label", LocalizationHelper.Localize(this, "FilterLabel.Warning", null));
        builder.AddComponentParameter(16, "Class", "text-warning fix-gap mr-1");
        builder.AddComponentParameter(17, "Checked", IsWarning);
        builder.AddComponentParameter(18, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, value => IsWarning = value));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\r\n            ");

        builder.OpenComponent<CheckBox>(20);
        builder.AddComponentParameter(21, "Label", LocalizationHelper.Localize(this, "FilterLabel.Error", null));
        builder.AddComponentParameter(22, "Class", "text-danger fix-gap mr-1px");
        builder.AddComponentParameter(23, "Checked", IsError);
        builder.AddComponentParameter(24, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, value => IsError = value));
        builder.CloseComponent();

        builder.CloseElement();
        builder.AddMarkupContent(25, "\r\n        ");

        builder.OpenComponent<CopyToClipboard>(26);
        // Read at each render, so the clipboard text follows the filters as of the latest render.
        builder.AddComponentParameter(27, "TextToCopy", GetTextToCopy);
        builder.AddComponentParameter(28, "Title", Loc["CopyToClipboard"].Value);
        builder.AddComponentParameter(29, "Class", "ml-4 mt-1 fs-xl align-self-center");
        builder.CloseComponent();
        builder.AddMarkupContent(30, "\r\n        ");

        builder.OpenElement(31, "i");
        builder.AddAttribute(32, "class", "fas fa-arrow-alt-to-bottom ml-3 mt-1 fs-xl align-self-center");
        builder.AddAttribute(33, "title", Loc["SaveAsFile"].Value);
        // The callback awaits SaveAsFile, which downloads only records passing the current
        // filters.
        builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsFile));
        builder.AddAttribute(35, "role", "button");
        builder.AddAttribute(36, CssScope);
        builder.CloseElement();
    }

    private void BuildLogTable(RenderTreeBuilder builder)
    {
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "table-responsive fixedHeader custom-scrollbar");
        builder.AddAttribute(40, CssScope);

        builder.OpenElement(41, "table");
        builder.AddAttribute(42, "class", "table table-striped table-bordered");
        builder.AddAttribute(43, CssScope);

        builder.OpenElement(44, "thead");
        builder.AddAttribute(45, CssScope);
        builder.OpenElement(46, "tr");
        builder.AddAttribute(47, "class", "bg-primary-400");
        builder.AddAttribute(48, CssScope);
        builder.OpenElement(49, "th");
        builder.AddAttribute(50, CssScope);
        builder.AddContent(51, Loc["Duration"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(52, "\r\n                        ");
        builder.OpenElement(53, "th");
        builder.AddAttribute(54, CssScope);
        builder.AddContent(55, Loc["Information"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(56, "\r\n                ");

        builder.OpenElement(57, "tbody");
        builder.AddAttribute(58, CssScope);

        // IsTableEmpty starts true and turns false at the first record that passes the filters; if
        // every record is filtered out it stays true and the placeholder below is drawn.
        if (AuditLogRow is not null && AuditLogRow.ExecutionLog.ExecutionLogRecords.Length != 0)
        {
            IsTableEmpty = true;

            foreach (var row in AuditLogRow.ExecutionLog.ExecutionLogRecords)
            {
                if (!IsShowSeverity(row.Severity))
                {
                    continue;
                }

                IsTableEmpty = false;

                builder.OpenElement(59, "tr");
                builder.AddAttribute(60, "class", AuditLogDataPresentationHelper.GetAuditLogSeverityTextClass(row.Severity));
                builder.AddAttribute(61, CssScope);

                builder.OpenElement(62, "td");
                builder.AddAttribute(63, CssScope);
                builder.AddContent(64, AuditLogDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, row.Date));
                builder.CloseElement();
                builder.AddMarkupContent(65, "\r\n                            ");

                builder.OpenElement(66, "td");
                builder.AddAttribute(67, "class", "execution-log-low");
                builder.AddAttribute(68, CssScope);

                // Drops carriage returns and splits on line feeds so each message or stack trace
                // line gets its own block span; for example a record text of Error, CR LF, tab, at
                // X gives one span Error and one span with Indent followed by at X.
                var lines = AuditLogDataPresentationHelper.GetAuditLogRowInformationAndStackTrace(LocTaskActivity, row)
                    .Replace("\r", "")
                    .Split("\n", StringSplitOptions.None);

                foreach (var line in lines)
                {
                    var text = line
                        .Replace("    ", Indent, StringComparison.InvariantCultureIgnoreCase)
                        .Replace("\t", Indent, StringComparison.InvariantCultureIgnoreCase);

                    builder.OpenElement(69, "span");
                    builder.AddAttribute(70, "class", "d-block");
                    builder.AddAttribute(71, CssScope);
                    builder.AddContent(72, text);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // With nothing shown, a spinner appears while loading, then a row of two empty cells keeps
        // the table shape; raw markup gets no AddAttribute, hence the scope attribute written
        // inline.
        if (IsTableEmpty)
        {
            if (IsLoading)
            {
                builder.OpenComponent<Spinner>(73);
                builder.AddComponentParameter(74, "DisplayLabel", true);
                builder.AddComponentParameter(75, "Class", "spinner");
                builder.CloseComponent();
            }

            builder.AddMarkupContent(76,
                "<tr b-cqcicdh67r><td b-cqcicdh67r></td>\r\n                        <td b-cqcicdh67r></td></tr>");
        }

        // Closes tbody, table and the scrolling div, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}

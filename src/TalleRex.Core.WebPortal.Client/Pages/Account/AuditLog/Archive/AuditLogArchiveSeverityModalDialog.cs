/*
 * Renders a read-only modal that lists the execution log entries of one archived audit log row,
 * filtered by three severity checkboxes. The header checkboxes write IsInformation, IsWarning and
 * IsError, and each change re-renders the component, so the body loop runs IsShowSeverity again
 * over every entry. That loop also sets IsTableEmpty, which decides whether a placeholder row is
 * drawn, with a spinner while IsLoading is true. The copy button takes its text from
 * GetTextToCopy, the download icon calls SaveAsFile, and the rendered dialog instance is stored in
 * Modal once the framework captures the reference.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.Archive;

/// <summary>
/// Represents a modal dialog for displaying archived audit log entries with
/// severity-based filtering capabilities.
/// Provides checkboxes to filter execution log entries by error, warning, or
/// information severity levels with visual color coding, plus copy and save-as-file actions.
/// </summary>
public class AuditLogArchiveSeverityModalDialog : AuditLogArchiveModalDialogBase
{
    /// <summary>
    /// Gets or sets the localized string localizer for this modal dialog, providing access to resource keys
    /// for UI text including dialog captions, column headers and tooltips.
    /// </summary>
    [Inject]
    private IStringLocalizer<AuditLogArchiveSeverityModalDialog> Loc { get; set; } = null!;

    /// <summary>
    /// Builds the Razor component render tree defining the complete UI structure of the modal dialog.
    /// Constructs a modal dialog with severity filter checkboxes in the header (Information, Warning,
    /// Error with color-coded labels), copy-to-clipboard and save-as-file buttons,
    /// and a responsive data table with Duration and Information columns. The table body dynamically
    /// renders execution log rows using AuditLogDataPresentationHelper with severity-based row
    /// styling, time duration calculation, and loading spinner. Shows only a close button
    /// and binds reference capture to the modal component.
    /// </summary>
    /// <param name="__builder">The render tree builder instance used by the Blazor framework to construct the component's UI elements and markup.</param>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The integer passed with each Open, Add and Close call is a fixed sequence number that
        // Blazor uses to diff renders, so each call site must keep its own constant value rather
        // than a computed one.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ModalDialog>(0);
        // The localizer indexer returns a LocalizedString, and the cast turns it into plain text;
        // a missing key yields the key name itself, such as "Close".
        __builder.AddComponentParameter(1, "CancelButtonCaption", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)((Microsoft.Extensions.Localization.IStringLocalizer)Loc)["Close"]));
        __builder.AddComponentParameter(2, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)((Microsoft.Extensions.Localization.IStringLocalizer)Loc)["Title"]));
        // Turning the OK button off leaves the cancel button, captioned Close, as the only way to
        // dismiss the dialog from its footer.
        __builder.AddComponentParameter(3, "ShowOkButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        // The Header fragment holds the severity filters, the copy button and the download icon,
        // and it is rebuilt on every render, so the checkboxes always show the current flag
        // values.
        __builder.AddAttribute(4, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(5, "div");
            __builder2.AddAttribute(6, "class", "control-height d-flex flex-wrap ml-3 mt-1 align-items-center");
            __builder2.AddAttribute(7, "b-2qbtf82m61");
            // Each checkbox is two-way bound: Checked carries the flag in, and CheckedChanged
            // writes the new value back.
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(8);
            __builder2.AddComponentParameter(9, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AuditLogArchiveSeverityModalDialog>(this, "FilterLabel.Information", (string)null)));
            __builder2.AddComponentParameter(10, "Class", "text-info fix-gap mr-1");
            __builder2.AddComponentParameter(11, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsInformation));
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after the assignment, which is what reapplies the filter to the table.
            __builder2.AddComponentParameter(12, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsInformation = __value, IsInformation))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(14);
            __builder2.AddComponentParameter(15, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AuditLogArchiveSeverityModalDialog>(this, "FilterLabel.Warning", (string)null)));
            __builder2.AddComponentParameter(16, "Class", "text-warning fix-gap mr-1");
            __builder2.AddComponentParameter(17, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsWarning));
            __builder2.AddComponentParameter(18, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsWarning = __value, IsWarning))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(19, "\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(20);
            __builder2.AddComponentParameter(21, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AuditLogArchiveSeverityModalDialog>(this, "FilterLabel.Error", (string)null)));
            __builder2.AddComponentParameter(22, "Class", "text-danger fix-gap mr-1px");
            __builder2.AddComponentParameter(23, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsError));
            __builder2.AddComponentParameter(24, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsError = __value, IsError))));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(25, "\r\n        ");
            // GetTextToCopy is read when the header renders, so the clipboard text reflects the
            // state at the last render.
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CopyToClipboard>(26);
            __builder2.AddComponentParameter(27, "TextToCopy", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetTextToCopy));
            __builder2.AddComponentParameter(28, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)((Microsoft.Extensions.Localization.IStringLocalizer)Loc)["CopyToClipboard"]));
            __builder2.AddComponentParameter(29, "Class", "ml-4 mt-1 fs-xl align-self-center");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(30, "\r\n        ");
            __builder2.OpenElement(31, "i");
            __builder2.AddAttribute(32, "class", "fas fa-arrow-alt-to-bottom ml-3 mt-1 fs-xl align-self-center");
            __builder2.AddAttribute(33, "title", (string)((Microsoft.Extensions.Localization.IStringLocalizer)Loc)["SaveAsFile"]);
            // The lambda awaits SaveAsFile, so the event handling finishes only when the save
            // completes, and Blazor re-renders afterwards.
            __builder2.AddAttribute(34, "onclick",
            EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () => await SaveAsFile()));
            // The button role marks the clickable icon as a control for assistive tools, because
            // an i element carries no such role on its own.
            __builder2.AddAttribute(35, "role", "button");
            __builder2.AddAttribute(36, "b-2qbtf82m61");
            __builder2.CloseElement();
        }));
        // The table has exactly two columns, Duration and Information, and both the data rows and
        // the placeholder row below emit two cells to match.
        __builder.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(38, "div");
            __builder2.AddAttribute(39, "class", "table-responsive fixedHeader custom-scrollbar");
            __builder2.AddAttribute(40, "b-2qbtf82m61");
            __builder2.OpenElement(41, "table");
            __builder2.AddAttribute(42, "class", "table table-striped table-bordered");
            __builder2.AddAttribute(43, "b-2qbtf82m61");
            __builder2.OpenElement(44, "thead");
            __builder2.AddAttribute(45, "b-2qbtf82m61");
            __builder2.OpenElement(46, "tr");
            __builder2.AddAttribute(47, "class", "bg-primary-400");
            __builder2.AddAttribute(48, "b-2qbtf82m61");
            __builder2.OpenElement(49, "th");
            __builder2.AddAttribute(50, "b-2qbtf82m61");
            __builder2.AddContent(51, (string)((Microsoft.Extensions.Localization.IStringLocalizer)Loc)["Duration"]);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(52, "\r\n                        ");
            __builder2.OpenElement(53, "th");
            __builder2.AddAttribute(54, "b-2qbtf82m61");
            __builder2.AddContent(55, (string)((Microsoft.Extensions.Localization.IStringLocalizer)Loc)["Information"]);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(56, "\r\n                ");
            __builder2.OpenElement(57, "tbody");
            __builder2.AddAttribute(58, "b-2qbtf82m61");
            {
                // A null AuditLogRow and an empty ExecutionLogRows array both give 0 and skip the
                // loop, and in that case IsTableEmpty is not assigned here and keeps the value it
                // last held.
                if ((AuditLogRow?.ExecutionLogRows.Length ?? 0) != 0)
                {
                    // The flag starts true and is cleared by the first entry that passes the
                    // filter. For example, with three Warning entries and IsWarning false, no row
                    // is drawn and the flag stays true.
                    IsTableEmpty = true;
                    foreach (var row in AuditLogRow!.ExecutionLogRows)
                    {
                        // Entries whose severity is not selected are skipped entirely, so they are
                        // absent from the markup rather than hidden with styling.
                        if (IsShowSeverity(row.Severity))
                        {
                            IsTableEmpty = false;
                            __builder2.OpenElement(59, "tr");
                            __builder2.AddAttribute(60, "class", AuditLogDataPresentationHelper.GetAuditLogSeverityTextClass(row.Severity));
                            __builder2.AddAttribute(61, "b-2qbtf82m61");
                            __builder2.OpenElement(62, "td");
                            __builder2.AddAttribute(63, "b-2qbtf82m61");
                            // The duration is measured from the audit row's StartDate to this
                            // entry's Date, so each entry shows its offset from the start of the
                            // run rather than from the previous entry.
                            __builder2.AddContent(64, AuditLogArchiveDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, row.Date));
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(65, "\r\n                            ");
                            __builder2.OpenElement(66, "td");
                            __builder2.AddAttribute(67, "class", "execution-log-low");
                            __builder2.AddAttribute(68, "b-2qbtf82m61");
                            {
                                // Removing every carriage return before splitting on line feed
                                // makes CRLF and LF text produce the same lines; for example
                                // "a\r\nb" becomes "a\nb" and then ["a", "b"]. Text ending in a
                                // newline yields a final empty line.
                                foreach (string textLine in AuditLogArchiveDataPresentationHelper.GetAuditLogRowInformationAndStackTrace(LocTaskActivity, row).Replace("\r", "").Split("\n"))
                                {
                                    // HTML collapses runs of ordinary whitespace, so each run of
                                    // four spaces and each tab becomes four non-breaking spaces to
                                    // keep stack trace indentation visible. For example "\tat X"
                                    // renders with four non-breaking spaces before "at X".
                                    string textLine2 = textLine.Replace("    ", "\u00A0\u00A0\u00A0\u00A0", StringComparison.InvariantCultureIgnoreCase)
                                            .Replace("\t", "\u00A0\u00A0\u00A0\u00A0", StringComparison.InvariantCultureIgnoreCase);
                                    // Each line goes in its own block-level span, so lines stack
                                    // vertically without inserting br elements, and AddContent
                                    // encodes the text instead of treating it as markup.
                                    __builder2.OpenElement(69, "span");
                                    __builder2.AddAttribute(70, "class", "d-block");
                                    __builder2.AddAttribute(71, "b-2qbtf82m61");
                                    __builder2.AddContent(72, textLine2);
                                    __builder2.CloseElement();
                                }
                            }
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                    }
                }
                // The table is treated as empty when there are no entries or when every entry was
                // filtered out.
                if (IsTableEmpty)
                {
                    // The spinner is shown only while IsLoading is true; after loading ends, an
                    // empty result shows just the blank placeholder row.
                    if (IsLoading)
                    {
                        __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(73);
                        __builder2.AddComponentParameter(74, "DisplayLabel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder2.AddComponentParameter(75, "Class", "spinner");
                        __builder2.CloseComponent();
                    }
                    // The placeholder row always has two empty cells, so the table keeps its
                    // column layout even with nothing to show.
                    __builder2.AddMarkupContent(76, "<tr b-2qbtf82m61><td b-2qbtf82m61></td>\r\n                        <td b-2qbtf82m61></td></tr>");
                }
            }
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        // Blazor fills Modal only after the dialog component has been rendered, so Modal is null
        // until the first render completes.
        __builder.AddComponentReferenceCapture(77, (__value) => {
Modal = (TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value;
    });
        __builder.CloseComponent();
    }
}

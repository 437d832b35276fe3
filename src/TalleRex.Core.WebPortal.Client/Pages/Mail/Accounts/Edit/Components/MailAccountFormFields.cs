/*
 * Static helpers that write Blazor render-tree frames for the mail-account edit forms. Each helper
 * opens one component at the caller's sequence number, adds its parameters at sequence+1 up to
 * sequence+4, and closes it, so a caller must leave a gap of at least five between calls. The
 * text, text-area and HTML helpers all go through AddEditor. AddEditor wraps an inner input in a
 * labelled editor, and that inner fragment numbers its own frames from 0. Every ValueChanged-style
 * callback is created against the passed receiver, so the owning component re-renders after the
 * setter writes the new value into its model.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;
internal static class MailAccountFormFields
{
    /// <summary>
    /// Full-width CSS class that callers also pass to AddTextEditor for wide single-line fields.
    /// </summary>
    public const string WideClass = "mail-form-field-wide";
    /// <summary>
    /// Checkboxes get the wide class plus a check-specific class, so they span the full row.
    /// </summary>
    private const string CheckClass = "mail-form-field-wide mail-form-check";

    /// <summary>
    /// Uses sequence numbers sequence to sequence+4, so the next call must start at sequence+5 or
    /// later (the 0 and 5 checkboxes in SmarterMail60 rely on this).
    /// </summary>
    public static void AddCheckBox(object receiver, RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Class", CheckClass);
        builder.AddComponentParameter(sequence + 2, "For", field);
        builder.AddComponentParameter(sequence + 3, "Value", value);
        // Creating the callback with the receiver makes the framework re-render that component
        // after setValue updates the model.
        builder.AddComponentParameter(sequence + 4, "ValueChanged", EventCallback.Factory.Create(receiver, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Occupies sequence to sequence+3; the text, text-area and HTML helpers reuse it and supply
    /// only the inner input.
    /// </summary>
    public static void AddEditor(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<string>> field, RenderFragment content)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(sequence);
        // A null cssClass just skips sequence+1. Sequence numbers only need to stay fixed per
        // position, not contiguous.
        if (cssClass is not null)
        {
            builder.AddComponentParameter(sequence + 1, "Class", cssClass);
        }
        builder.AddComponentParameter(sequence + 2, "For", field);
        builder.AddComponentParameter(sequence + 3, "ChildContent", content);
        builder.CloseComponent();
    }

    public static void AddTextEditor(object receiver, RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        // The inner lambda is a separate RenderFragment, so its frames restart at 0. It captures
        // value and setValue from this render pass.
        AddEditor(builder, sequence, cssClass, field, inner =>
        {
            inner.OpenComponent<TextInput<string>>(0);
            inner.AddComponentParameter(1, "Value", value);
            inner.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(receiver, setValue));
            inner.CloseComponent();
        });
    }

    public static void AddTextAreaEditor(object receiver, RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        AddEditor(builder, sequence, WideClass, field, inner =>
        {
            inner.OpenComponent<TextAreaInput>(0);
            // Fixed height of four visible rows for multi-line text such as the signature.
            inner.AddComponentParameter(1, "Rows", (int?)4);
            inner.AddComponentParameter(2, "Value", value);
            inner.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(receiver, setValue));
            inner.CloseComponent();
        });
    }

    public static void AddHtmlEditor(object receiver, RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        AddEditor(builder, sequence, WideClass, field, inner =>
        {
            inner.OpenComponent<CustomizedHtmlEditor>(0);
            // Gives the HTML editor a fixed minimum height so an empty message still shows a
            // usable area.
            inner.AddComponentParameter(1, "MinHeight", "160px");
            inner.AddComponentParameter(2, "Value", value);
            inner.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(receiver, setValue));
            inner.CloseComponent();
        });
    }

    /// <summary>
    /// EmailsList binds through Emails/EmailsChanged rather than Value/ValueChanged, but it follows
    /// the same five-number layout as the checkbox.
    /// </summary>
    public static void AddEmailsList(object receiver, RenderTreeBuilder builder, int sequence, Expression<Func<string[]>> field, string[] value, Action<string[]> setValue)
    {
        builder.OpenComponent<EmailsList>(sequence);
        builder.AddComponentParameter(sequence + 1, "Class", WideClass);
        builder.AddComponentParameter(sequence + 2, "For", field);
        builder.AddComponentParameter(sequence + 3, "Emails", value);
        builder.AddComponentParameter(sequence + 4, "EmailsChanged", EventCallback.Factory.Create(receiver, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a titled group of fields; the content fragment numbers its own children from 0.
    /// </summary>
    public static void AddSection(RenderTreeBuilder builder, int sequence, string title, RenderFragment content)
    {
        builder.OpenComponent<MailFormSection>(sequence);
        builder.AddComponentParameter(sequence + 1, "Title", title);
        builder.AddComponentParameter(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence and sequence+1 only.
    /// </summary>
    public static void AddSpinner(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<Spinner>(sequence);
        builder.AddComponentParameter(sequence + 1, "DisplayLabel", true);
        builder.CloseComponent();
    }
}

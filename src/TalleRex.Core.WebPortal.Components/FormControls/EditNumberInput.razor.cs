using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Numerics;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// A display-then-edit number control: shows the value as formatted read-only
/// text, and swaps to a <see cref="NumberInput{TValue}"/> with confirm/cancel
/// buttons when the edit affordance is clicked. Confirm commits the edited
/// value through <see cref="ValueChanged"/>; cancel reverts.
/// </summary>
/// <typeparam name="TValue">A numeric type.</typeparam>
public class EditNumberInput<TValue> : ComponentBase
    where TValue : INumber<TValue>
{

    #region Parameters

    /// <summary>Gets or sets the committed value.</summary>
    [Parameter]
    public TValue Value { get; set; }

    /// <summary>Invoked with the committed value when the user confirms an edit.</summary>
    [Parameter]
    public EventCallback<TValue> ValueChanged { get; set; }

    /// <summary>Gets or sets the increment the embedded input steps by.</summary>
    [Parameter]
    public TValue Step { get; set; }

    /// <summary>Gets or sets a value indicating whether the control is read-only.</summary>
    /// <remarks>
    /// Read-only hides the edit affordance entirely.
    /// </remarks>
    [Parameter]
    public bool Readonly { get; set; }

    /// <summary>Gets or sets a value indicating whether the control is disabled.</summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>Gets or sets a value indicating whether the committed value differs from the baseline this control was seeded with.</summary>
    /// <remarks>
    /// When <c>true</c>, an inline reset-to-baseline button is rendered next to the edit
    /// affordance. The control never tracks this itself, the caller owns the baseline so it
    /// can drive save/reset state across multiple controls.
    /// </remarks>
    [Parameter]
    public bool IsChanged { get; set; }

    /// <summary>Gets or sets the extra class list applied to the edit affordance and the inline reset button.</summary>
    [Parameter]
    public string? EditButtonClass { get; set; }

    /// <summary>Invoked when the inline reset-to-baseline button is clicked.</summary>
    [Parameter]
    public EventCallback OnReset { get; set; }

    /// <summary>Gets or sets the trigger content of the edit affordance, defaulting to an edit glyph.</summary>
    [Parameter]
    public RenderFragment? EditButtonContent { get; set; }

    #endregion Parameters

    #region Private Fields

    /// <summary>
    /// Scoped-CSS attribute added to every element and inline icon markup so the component's
    /// isolated styles match hand-built render-tree output; it must equal the scope id generated
    /// for this component's stylesheet.
    /// </summary>
    private const string ScopeAttribute = "b-q8iy6tjla1";

    /// <summary>
    /// Working copy for the open editor; Value stays untouched until confirm, so cancel needs no
    /// restore step.
    /// </summary>
    private TValue _editedValue;
    private bool _isEditing;

    #endregion Private Fields

    #region Rendering

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Both modifier classes are always emitted, leaving empty slots and extra spaces when
        // false, which the class attribute tolerates.
        builder.AddAttribute(1, "class", $"brilalin-edit-number {(Disabled ? "is-disabled" : "")} {(Readonly ? "is-readonly" : "")}");
        builder.AddAttribute(2, ScopeAttribute);

        // Editor and display use disjoint sequence ranges (10-35 versus 40-58) so the diff treats
        // toggling as a clean swap rather than patching mismatched frames.
        if (_isEditing)
        {
            RenderEditor(builder);
        }
        else
        {
            RenderDisplay(builder);
        }

        builder.CloseElement();
    }

    private void RenderEditor(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "cynedex-edit-number-editing");
        builder.AddAttribute(12, ScopeAttribute);

        builder.OpenComponent<NumberInput<TValue>>(13);
        builder.AddComponentParameter(14, "class", "cynedex-edit-number-input");
        builder.AddComponentParameter(15, "ReadOnly", Readonly);
        builder.AddComponentParameter(16, "Disabled", Disabled);
        builder.AddComponentParameter(17, "Step", Step);
        builder.AddComponentParameter(18, "Value", _editedValue);
        // Edits only update the local copy; nothing reaches ValueChanged or the parent until
        // CommitEdit runs.
        builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<TValue>(this, value => _editedValue = value));
        builder.CloseComponent();

        builder.AddMarkupContent(20, " ");

        builder.OpenElement(21, "button");
        builder.AddAttribute(22, "type", "button");
        builder.AddAttribute(23, "class", "cynedex-edit-number-action cynedex-edit-number-cancel");
        builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
        builder.AddAttribute(25, "aria-label", "Cancel");
        builder.AddAttribute(26, ScopeAttribute);
        builder.AddMarkupContent(27, $"<i class=\"brilalin-cross\" {ScopeAttribute}></i>");
        builder.CloseElement();

        builder.AddMarkupContent(28, " ");

        builder.OpenElement(29, "button");
        builder.AddAttribute(30, "type", "button");
        builder.AddAttribute(31, "class", "cynedex-edit-number-action cynedex-edit-number-confirm");
        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CommitEdit));
        builder.AddAttribute(33, "aria-label", "Confirm");
        builder.AddAttribute(34, ScopeAttribute);
        builder.AddMarkupContent(35, $"<i class=\"brilalin-check\" {ScopeAttribute}></i>");
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderDisplay(RenderTreeBuilder builder)
    {
        builder.OpenElement(40, "span");
        builder.AddAttribute(41, "class", "cynedex-edit-number-value");
        builder.AddAttribute(42, ScopeAttribute);
        builder.AddContent(43, FormatValue(Value));
        builder.CloseElement();

        // Read-only or disabled shows the bare value with no edit or reset buttons, so IsChanged
        // has no visible effect here.
        if (Readonly || Disabled)
        {
            return;
        }

        builder.OpenElement(44, "button");
        builder.AddAttribute(45, "type", "button");
        builder.AddAttribute(46, "class", "cynedex-edit-number-trigger " + EditButtonClass);
        builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StartEdit));
        builder.AddAttribute(48, "aria-label", "Edit");
        builder.AddAttribute(49, ScopeAttribute);
        if (EditButtonContent != null)
        {
            builder.AddContent(50, EditButtonContent);
        }
        else
        {
            builder.AddMarkupContent(51, $"<i class=\"brilalin-edit\" {ScopeAttribute}></i>");
        }
        builder.CloseElement();

        // Reset button sits inside the editable branch, so it never appears while editing or when
        // edits are blocked.
        if (IsChanged)
        {
            builder.OpenElement(52, "button");
            builder.AddAttribute(53, "type", "button");
            builder.AddAttribute(54, "class", "cynedex-edit-number-trigger " + EditButtonClass);
            builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Reset));
            builder.AddAttribute(56, "aria-label", "Reset");
            builder.AddAttribute(57, ScopeAttribute);
            builder.AddMarkupContent(58, $"<i class=\"brilalin-reset\" {ScopeAttribute}></i>");
            builder.CloseElement();
        }
    }

    #endregion Rendering

    #region Private Methods

    private void StartEdit()
    {
        // Seed from the committed value at each start, so an earlier cancelled edit never leaks
        // into the next one.
        _editedValue = Value;
        _isEditing = true;
    }

    private void CancelEdit()
    {
        // Only leaves edit mode; _editedValue is discarded by the next StartEdit reseed.
        _isEditing = false;
    }

    private async Task CommitEdit()
    {
        // Leave edit mode before awaiting the callback so the display shows even if the parent
        // re-renders during the call; the shown value only changes once the parent passes a new
        // Value back.
        _isEditing = false;
        await ValueChanged.InvokeAsync(_editedValue);
    }

    private async Task Reset()
    {
        // Without a bound handler the click is a no-op; the control never reverts Value itself.
        if (OnReset.HasDelegate)
        {
            await OnReset.InvokeAsync();
        }
    }

    /// <summary>Formats the committed value for read-only display.</summary>
    /// <remarks>Formattable numerics (<see cref="decimal"/> and <see langword="decimal?"/>) render as dollar currency to match the site convention for money in the UI; every other value falls back to its <see cref="object.ToString()"/>.</remarks>
    private string FormatValue(TValue value)
    {
        if (value is null)
        {
            return string.Empty;
        }

        // Only decimal formats as currency; for a non-nullable TValue the decimal? check can never
        // match, since typeof of a nullable is a distinct type.
        if (typeof(TValue) == typeof(decimal) || typeof(TValue) == typeof(decimal?))
        {
            // Invariant culture fixes the grouping and separator, e.g. 1234.5m shows as $1,234.50
            // whatever the user's culture.
            return string.Format(CultureInfo.InvariantCulture, "${0:N2}", value);
        }

        return value.ToString() ?? string.Empty;
    }

    #endregion Private Methods

}

using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

/// <summary>
/// The page callers bind <c>@bind-Value</c> and set <c>ClassList</c>: the same state as Checked,
/// CheckedChanged and Class under those names.
/// </summary>
public partial class CheckBoxFor<T>
{
    [Parameter]
    public bool Value { get => Checked; set => Checked = value; }

    [Parameter]
    public EventCallback<bool> ValueChanged { get => CheckedChanged; set => CheckedChanged = value; }

    [Parameter]
    public string ClassList { get => Class; set => Class = value; }

    /// <summary>
    /// Some callers name the label's field Expression: it is For.
    /// </summary>
    [Parameter]
    public System.Linq.Expressions.Expression<Func<T>> Expression { get => For; set => For = value; }

    /// <summary>The RDS collection's profile disks tab names it Field (as SimpleColumn's callers do).</summary>
    [Parameter]
    public System.Linq.Expressions.Expression<Func<T>> Field { get => For; set => For = value; }

    /// <summary>
    /// What <c>@bind-Value</c> passes along with Value: the bound field, which is also the label's
    /// field when the caller names no For (and lets the compiler infer T from the binding alone).
    /// </summary>
    [Parameter]
    public System.Linq.Expressions.Expression<Func<T>> ValueExpression { get => For; set => For ??= value; }

    /// <summary>
    /// Whether the label shows; the callers only ever ask for it (true), which is what it does unset.
    /// </summary>
    [Parameter]
    public bool ShowLabel { get; set; } = true;

    /// <summary>
    /// The domain edit page's panels give the label's text (in place of For's display name) and
    /// bind the box as SelectedValue: the same state as Checked and CheckedChanged.
    /// </summary>
    [Parameter]
    public string Label { get; set; }

    [Parameter]
    public bool SelectedValue { get => Checked; set => Checked = value; }

    [Parameter]
    public EventCallback<bool> SelectedValueChanged { get => CheckedChanged; set => CheckedChanged = value; }

    /// <summary>
    /// The Teams policy editors name OnChanged OnChange (live event, meeting and emergency calling) or
    /// OnValueChanged (calling): the same event.
    /// </summary>
    [Parameter]
    public EventCallback<bool> OnChange { get => OnChanged; set => OnChanged = value; }

    [Parameter]
    public EventCallback<bool> OnValueChanged { get => OnChanged; set => OnChanged = value; }

    /// <summary>The domain edit page's reseller panel gives the label's text as Text: the same as Label.</summary>
    [Parameter]
    public string Text { get => Label; set => Label = value; }
}

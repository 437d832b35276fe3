using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

/// <summary>
/// Some callers name the label's field Expression or Expr: it is For (as on CheckBoxFor).
/// </summary>
public partial class EditorWithLabelFor<T>
{
    [Parameter]
    public Expression<Func<T>> Expression { get => For; set => For = value; }

    [Parameter]
    public Expression<Func<T>> Expr { get => For; set => For = value; }

    /// <summary>The RDS collection's profile disks tab names the field Field and the editor's content LabelContent.</summary>
    [Parameter]
    public Expression<Func<T>> Field { get => For; set => For = value; }

    [Parameter]
    public RenderFragment LabelContent { get => ChildContent; set => ChildContent = value; }

    /// <summary>
    /// The label text that a caller gives in place of For's display name (the domain edit page's
    /// panels); unset, the label is For's display name.
    /// </summary>
    [Parameter]
    public string Label { get; set; }

    /// <summary>The Exchange Online retention tag editor names the editor's content FormEditorContent: it is ChildContent.</summary>
    [Parameter]
    public RenderFragment FormEditorContent { get => ChildContent; set => ChildContent = value; }

    /// <summary>The Teams messaging policy editor names the label's field ValueExpression (as a binding passes it): it is For.</summary>
    [Parameter]
    public Expression<Func<T>> ValueExpression { get => For; set => For = value; }
}

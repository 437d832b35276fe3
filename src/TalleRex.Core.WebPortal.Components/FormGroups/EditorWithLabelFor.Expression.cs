using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

/// <summary>
/// Some callers name the label's field Expression: it is For (as on CheckBoxFor).
/// </summary>
public partial class EditorWithLabelFor<T>
{
    [Parameter]
    public Expression<Func<T>> Expression { get => For; set => For = value; }
}

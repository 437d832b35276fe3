using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;

public partial class ConditionContainerFor<T> : ComponentBase
{
    #region Public parameters

    /// <summary>
    /// When false the container renders nothing, including the delete button.
    /// </summary>
    [Parameter]
    public bool Visible { get; set; }

    /// <summary>
    /// Content to be rendered inside this container.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Lambda expression for validation purposes.
    /// </summary>
    [Parameter]
    public Expression<Func<T>>? For { get; set; }

    /// <summary>
    /// Triggered when try to delete condition.
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback DeleteConditionButtonClicked { get; set; }

    #endregion
}

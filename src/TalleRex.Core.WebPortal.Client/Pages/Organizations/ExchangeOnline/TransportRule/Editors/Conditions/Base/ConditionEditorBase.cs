using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;

/// <summary>
/// Base for removable condition editors; each subclass decides in DeleteConditionAsync which of its
/// bound values to reset before raising ConditionDeleted.
/// </summary>
public abstract class ConditionEditorBase<T> : EditorComponentBase
{
    #region Public parameters

    /// <summary>
    /// Passed through to ConditionContainerFor; a hidden condition renders no inputs.
    /// </summary>
    [Parameter]
    public bool Visible { get; set; }

    /// <summary>
    /// Lambda expression for validation purposes.
    /// </summary>
    [Parameter]
    public Expression<Func<T>>? For { get; set; }

    /// <summary>
    /// Triggered when try to delete condition.
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback ConditionDeleted { get; set; }

    #endregion

    #region Protected members

    /// <summary>
    /// Localizer.
    /// </summary>
    [Inject]
    protected IStringLocalizer<T> Loc { get; set; } = default!;

    /// <summary>
    /// JS Runtime.
    /// </summary>
    [Inject]
    protected IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// Icon service.
    /// </summary>
    [Inject]
    protected IconsService Icon { get; set; } = default!;

    /// <summary>
    /// Menu singleton.
    /// </summary>
    [Inject]
    private MenuSingleton Menu { get; set; } = default!;

    /// <summary>
    /// Bound to the container's delete button. Implementations clear their own values, notify the
    /// parent, then raise ConditionDeleted.
    /// </summary>
    protected abstract Task DeleteConditionAsync();

    #endregion
}

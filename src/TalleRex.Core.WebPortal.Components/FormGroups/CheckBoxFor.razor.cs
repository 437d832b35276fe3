/*
 * Parameters for a generic checkbox or switch, where Checked and CheckedChanged follow the Blazor
 * pattern for two-way binding and OnChanged is a second callback for the new state.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

public partial class CheckBoxFor<T>: ComponentBase
{
    [Parameter]
    public bool Checked { get; set; }

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string LabelClass { get; set; }

    [Parameter]
    public string Hint { get; set; }

    [Parameter]
    public bool IsSwitch { get; set; }

    [Parameter]
    public bool Visible { get; set; } = true;

    [Parameter]
    public EventCallback<bool> CheckedChanged { get; set; }

    /// <summary>
    /// This event is triggered when the checked state changes.
    /// </summary>
    [Parameter]
    public EventCallback<bool> OnChanged { get; set; }
        
    [Parameter]
    public Expression<Func<T>> For { get; set; }

    /// <summary>
    /// This returns an empty string when For is null. Otherwise it looks the member's name up in
    /// its declaring type's resources and falls back to the name itself.
    /// </summary>
    string GetDisplayName() => EditorHelper.GetDisplayName(For);
}

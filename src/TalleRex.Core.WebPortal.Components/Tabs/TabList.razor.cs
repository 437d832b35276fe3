namespace TalleRex.Core.WebPortal.Components.Tabs;

/// <summary>
/// Tabs item list, uses Bootstrap dropdown dom hierarchy.
/// </summary>
public partial class TabList<T> : ComponentBase
{
    /// <summary>
    /// Label to display.
    /// </summary>
    [Parameter] public string Label { get; set; }
    
    /// <summary>
    /// Child contents.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }
    
    /// <summary>
    /// Provides an instance of the tab list of values to control if the child item is active (the selected item inside the tab list is the child), must be used in association of children TabLink component.
    /// </summary>
    [Parameter] public IReadOnlyList<T> TabIds { get; set; }
    
    /// <summary>
    /// Current selected tab id, cascading parameter.
    /// </summary>
    [CascadingParameter] protected T SelectedTabId { get; set; }

    /// <summary>
    /// True when the selected tab is one of this list's ids, which marks the dropdown toggle as
    /// active. A null TabIds or a null selection gives false.
    /// </summary>
    private bool IsChildActive =>
        TabIds != null
        && SelectedTabId != null
        && TabIds.Any(id => EqualityComparer<T>.Default.Equals(id, SelectedTabId));
}

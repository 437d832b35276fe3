namespace TalleRex.Core.WebPortal.Components.Tabs;

/// <summary>
/// Tabs body content, incl. all the tab panel.
/// </summary>
public partial class TabsContent<T> : ComponentBase
{
    /// <summary>
    /// Selected panel change event.
    /// </summary>
    [Parameter] public EventCallback<T> SelectedPanelChanged { get; set; }
    
    /// <summary>
    /// Child contents, insert here all the tab panel.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }
    
    /// <summary>
    /// List of all the tab panel.
    /// </summary>
    private readonly List<T> _tabPanels = new();
    
    /// <summary>
    /// Adds tab panel to the collection.
    /// </summary>
    /// <param name="tabId"></param>
    internal void NotifyTabPanelInitialized(T tabId)
    {
        // Same null and duplicate rules as the Tabs list, so this list holds unique non-null ids
        // too.
        if (tabId != null && !_tabPanels.Contains(tabId))
        {
            _tabPanels.Add(tabId);
        }
    }

    /// <summary>
    /// A panel that never registered, or has a null id, is ignored here.
    /// </summary>
    internal void NotifyTabPanelRemoved(T tabId)
    {
        if (tabId != null && _tabPanels.Contains(tabId))
        {
            _tabPanels.Remove(tabId);
        }
    }
}

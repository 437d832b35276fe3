namespace TalleRex.Core.WebPortal.Components.Tabs;

/// <summary>
/// Display children elements when the current tab id is selected. The tab id is given by the parent Tabs component.
/// </summary>
public partial class TabPanel<T> : ComponentBase, IDisposable
{
    /// <summary>
    /// Once set by LazyLoad activation, stays true while the mode stays LazyLoad, so the content
    /// keeps rendering after the tab is left.
    /// </summary>
    private bool _lazyLoaded = false;

    /// <summary>
    /// CSS classes to add to the tab panel.
    /// </summary>
    [Parameter] public string Class { get; set; }
    
    /// <summary>
    /// Child contents, insert here all the tab items.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }
    
    /// <summary>
    /// Identifier of the tab panel, must be unique between sibling components.
    /// </summary>
    [Parameter] public T TabId { get; set; }
    /// <summary>The markup callers name the tab id <c>Id</c>; the same value as TabId.</summary>
    [Parameter] public T Id { get => TabId; set => TabId = value; }
    
    /// <summary>
    /// Parent Tabs, cascading parameter.
    /// </summary>
    [CascadingParameter] protected Tabs<T> ParentTabs { get; set; }
    
    /// <summary>
    /// Parent TabsContent, cascading parameter.
    /// </summary>
    [CascadingParameter] protected TabsContent<T> ParentTabsContent { get; set; }
    
    /// <summary>
    /// Current selected tab id, cascading parameter.
    /// </summary>
    [CascadingParameter] protected T SelectedTabId { get; set; }
    
    /// <summary>
    /// Current user selected render mode, cascading parameter.
    /// </summary>
    [CascadingParameter] protected TabsRenderMode? RenderMode { get; set; }

    /// <summary>
    /// Check if the current tab panel is active.
    /// </summary>
    private bool Active => EqualityComparer<T>.Default.Equals(SelectedTabId, TabId);

    /// <summary>
    /// A missing cascaded mode falls back to the enum's default value, which is what the markup
    /// treats as render-always.
    /// </summary>
    private TabsRenderMode RenderModeInternal => RenderMode ?? default;

    protected override void OnInitialized()
    {
        // Registration is skipped for a null or duplicate id in both parents, so a panel outside
        // Tabs or TabsContent still renders.
        ParentTabs?.NotifyTabPanelInitialized(TabId);
        ParentTabsContent?.NotifyTabPanelInitialized(TabId);

        base.OnInitialized();
    }

    protected override Task OnParametersSetAsync()
    {
        if (Active)
        {
            // Only the active panel updates the flag; switching the mode away from LazyLoad while
            // active clears it, inactive panels keep theirs.
            _lazyLoaded = RenderModeInternal == TabsRenderMode.LazyLoad;
        }
        
        return base.OnParametersSetAsync();
    }

    public void Dispose()
    {
        // Unregisters from both parents so a removed panel's id does not linger in their lists.
        ParentTabs?.NotifyTabPanelRemoved(TabId);
        ParentTabsContent?.NotifyTabPanelRemoved(TabId);
    }
}

namespace TalleRex.Core.WebPortal.Components.Tabs;

/// <summary>
/// When tab panels render their content: always, once first shown, or only while active.
/// </summary>
public enum TabsRenderMode
{
    Default,
    LazyLoad,
    LazyReload,
    Lazy = LazyLoad,
    // Other names callers give: Lazy loads once shown; ActiveOnly renders only the active panel.
    ActiveOnly = LazyReload,
    // KeepAlive (the space statistics page) keeps a panel once it was shown, as LazyLoad does.
    KeepAlive = LazyLoad
}

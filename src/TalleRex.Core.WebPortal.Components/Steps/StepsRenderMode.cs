namespace TalleRex.Core.WebPortal.Components.Steps;

/// <summary>
/// When step panels render their content: always, once first shown, or only while active.
/// </summary>
public enum StepsRenderMode
{
    Default,
    LazyLoad,
    LazyReload,
    // A wizard renders only the step it is on.
    Wizard = LazyReload
}

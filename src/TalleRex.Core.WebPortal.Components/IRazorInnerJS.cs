namespace TalleRex.Core.WebPortal.Components;

/// <summary>
/// The inner JS of a razor component: its script is the component's own *.razor.js.
/// </summary>
public interface IRazorInnerJS<T> : IInnerJS<T>
{
}

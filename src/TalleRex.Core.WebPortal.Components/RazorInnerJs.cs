using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components;
/// <summary>
/// Wrapper script class for inner workings of other razor scripts in *.razor.ts(js) files.
/// Used in Inner Components.
/// Usage:
/// @inherits RazorInnerJs&lt;T$&gt;
/// </summary>
public class RazorInnerJs<T>(IJSRuntime js) : InnerJS<T>(js), IRazorInnerJS<T>
{
    // dist/_compiled/razor.js
    // root/Scripts/path/to/file.razor.ts(js)
    protected override string PathFormat => "{0}.razor.js";
}

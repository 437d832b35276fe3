using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Contains data for the rendered result content and its indexing element
/// </summary>
public class AsyncContentResult
{
    /// <summary>
    /// Renderered result html content
    /// </summary>
    public string Content { get; set; }

    /// <summary>
    /// Element indexing the parent of the rendering content
    /// </summary>
    public AsyncContentElementReference Element { get; set; }
}

using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Contains results of the rendering page content 
/// </summary>
public class RenderResult
{
    /// <summary>
    /// May be a component name or rendered html page
    /// </summary>
    public RenderContentType ContentType { get; set; }
 
    /// <summary>
    /// Assembly-qualified component type name when ContentType is Component, otherwise the
    /// flattened HTML.
    /// </summary>
    public string Content { get; set; }
}

/*
 * Marks RenderResult content as a component type name or HTML.
 */
namespace TalleRex.Core.WebPortal.Components.DataTable.Models
{
    public enum RenderContentType
    {
        Component,
        Html
    }
}

/*
 * Icon markup with a title, both empty by default; IsEmpty is stored on its own and not derived
 * from MarkupString.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared;
public class IconModelUi
{
    public string MarkupString { get; set; } = string.Empty;
    public bool IsEmpty { get; set; }
    public string Title { get; set; } = string.Empty;
    
}

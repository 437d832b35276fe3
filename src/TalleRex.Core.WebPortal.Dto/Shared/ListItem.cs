/*
 * A text and value pair with a selection flag; Value starts empty while Text starts null.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared;
public class ListItem
{
    public string Text { get; set; }
    public string Value { get; set; } = string.Empty;
    public bool Selected { get; set; }
}

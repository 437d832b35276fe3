namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// A typed drop-down item: its value, the text shown, and whether it can be chosen.
/// </summary>
public class ListItemExt<T>
{
    public ListItemExt(T value, string text, bool disabled = false)
    {
        Value = value;
        Text = text;
        Disabled = disabled;
    }

    public T Value { get; set; }
    public string Text { get; set; }
    public bool Disabled { get; set; }
}

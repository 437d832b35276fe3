namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

/// <summary>
/// Where a QuotaViewer shows its progress bar, as the pages name it. QuotaViewer itself puts the bar
/// before the text for Leading and after it for every other value.
/// </summary>
public enum QuotaProgressPlacement
{
    Bottom,
    Top,
    Header,
    Leading,
    Left,
    Right,
    RightHidden,
    Inline,
    Label,
    Below,
    Horizontal
}

namespace TalleRex.Core.WebPortal.Components.FormControls.TwoColumnWrapper;

/// <summary>
/// Width of the left column in percent (used as the number in its CSS class).
/// </summary>
public enum TwoColumnWrapperColumnWidth
{
    Half = 50,
    // The server edit page's settings column.
    TC70 = 70,
    Full = 100
}

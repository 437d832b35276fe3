namespace TalleRex.Core.WebPortal.Components.FormControls.TwoColumnWrapper;

/// <summary>
/// Width of the left column in percent (used as the number in its CSS class).
/// </summary>
public enum TwoColumnWrapperColumnWidth
{
    Half = 50,
    Full = 100
}

namespace TalleRex.Core.WebPortal.Components.Widgets;

/// <summary>
/// Refresh periods that a widget's SizeSelector offers; the value is the number of seconds
/// (a widget without a saved period refreshes every 60).
/// </summary>
public enum RefreshTime
{
    Sec30 = 30,
    Sec60 = 60,
    Sec120 = 120,
    Sec300 = 300,
    Sec600 = 600
}

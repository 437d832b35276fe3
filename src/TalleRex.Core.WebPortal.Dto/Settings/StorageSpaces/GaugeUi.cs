/*
 * Feeds a gauge with text, two progress values and a total.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class GaugeUi
{
    public string Text { get; set; }
    public int Progress { get; set; }
    public int ProgressTwo { get; set; }
    public int Total { get; set; }
}

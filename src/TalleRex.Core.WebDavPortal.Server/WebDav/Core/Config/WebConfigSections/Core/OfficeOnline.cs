/*
 * Configuration shape for Office Online: a base URL, per-extension action entries, and a TTL and
 * path for Cobalt files.
 */
namespace TalleRex.WebDav.Core.Config.WebConfigSections.Core;

public class OfficeOnline
{
    public string Url { get; set; }
    public IEnumerable<OfficeOnlineItem> Items { get; set; }
    /// <summary>
    /// CacheTtlStorage reads this as minutes and falls back to 1 when the whole OfficeOnline
    /// section is absent.
    /// </summary>
    public int CobaltFileTtl { get; set; }
    public string CobaltNewFilePath { get; set; }
}

public class OfficeOnlineItem
{
    public string Extension { get; set; }
    public string OwaView { get; set; }
    public string OwaEditor { get; set; }
    public string OwaMobileView { get; set; }
    public string OwaNewFileView { get; set; }
    /// <summary>
    /// Unlike its siblings, only code in the same assembly can set this value.
    /// </summary>
    public string OwaConvert { get; internal set; }
}

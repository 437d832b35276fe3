/*
 * Root configuration object grouping the Office Online settings with the ignored-file rules.
 */
namespace TalleRex.WebDav.Core.Config.WebConfigSections.Core;

public class WebDavConfig
{
    public OfficeOnline OfficeOnline { get; set; }
    /// <summary>
    /// Starts as an empty list, so enumerating it works when nothing assigns it.
    /// </summary>
    public IEnumerable<FileToIgnore> FilesToIgnore { get; set; } = new List<FileToIgnore>();
}

/*
 * Lists an FTP site by string id, name and user isolation mode text.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class FtpSiteEntryUi
{
    public string SiteId { get; set; }

    public string Name { get; set; }

    public string UserIsolationMode { get; set; }
}

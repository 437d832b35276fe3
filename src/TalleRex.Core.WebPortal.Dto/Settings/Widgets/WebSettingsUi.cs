/*
 * Show flags for websites, IP addresses, FTP accounts and the file manager.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class WebSettingsUi
{
    public bool ShowWebsites { get; set; }
    public bool ShowIPAddresses { get; set; }
    public bool ShowFTPAccounts { get; set; }
    public bool ShowFileManager { get; set; }
}

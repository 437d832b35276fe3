/*
 * One installer log, as a name paired with its text content.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class InstallerLogEntryUi
{
    public string Name { get; set; }
    public string Content { get; set; }
}

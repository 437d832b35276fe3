namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report notification settings.
/// </summary>
public class BackupReportNotificationSettings
{
    public BackupReportObjectResultFlag ResultFlag { get; set; }
    public bool Enabled { get; set; }
    public string Email { get; set; }
}

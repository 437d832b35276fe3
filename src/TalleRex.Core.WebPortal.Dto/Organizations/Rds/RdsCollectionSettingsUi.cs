namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// Session settings of an RDS collection (the server settings tab); the server stores the four
/// enum settings as text.
/// </summary>
public class RdsCollectionSettingsUi
{
    public int Id { get; set; }
    public int RdsCollectionId { get; set; }
    public int OrgItemId { get; set; }
    public int DisconnectedSessionLimitMin { get; set; }
    public int ActiveSessionLimitMin { get; set; }
    public int IdleSessionLimitMin { get; set; }
    public BrokenConnectionActionValuesUi BrokenConnectionAction { get; set; }
    public bool AutomaticReconnectionEnabled { get; set; }
    public bool TemporaryFoldersDeletedOnExit { get; set; }
    public bool TemporaryFoldersPerSession { get; set; }
    public ClientDeviceRedirectionOptionValuesUi ClientDeviceRedirectionOptions { get; set; }
    public bool ClientPrinterRedirected { get; set; }
    public bool ClientPrinterAsDefault { get; set; }
    public bool RDEasyPrintDriverEnabled { get; set; }
    public int MaxRedirectedMonitors { get; set; }
    public SecurityLayerValuesUi SecurityLayer { get; set; }
    public EncryptionLevelUi EncryptionLevel { get; set; }
    public bool AuthenticateUsingNLA { get; set; }
    public bool DuoSecurity { get; set; }
    public DuoInstalledTypeUi DuoInstalled { get; set; }
}

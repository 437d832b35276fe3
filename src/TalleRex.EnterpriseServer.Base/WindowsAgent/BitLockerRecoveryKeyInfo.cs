namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// A BitLocker recovery key that a device's agent reports for saving: its drive, the key protector's id and the
/// recovery password.
/// </summary>
public class BitLockerRecoveryKeyInfo
{
    public string DriveLetter { get; set; }

    public string KeyProtectorId { get; set; }

    public string RecoveryPassword { get; set; }
}

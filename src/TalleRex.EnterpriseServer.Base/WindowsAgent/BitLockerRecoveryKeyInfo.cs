namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// A BitLocker recovery key that a device's agent reports for saving. No caller reads its members yet.
/// </summary>
public class BitLockerRecoveryKeyInfo
{
}

namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The header of a quarantined message. No caller reads a member of it yet.
/// </summary>
public class QuarantineHeaderResult
{
}

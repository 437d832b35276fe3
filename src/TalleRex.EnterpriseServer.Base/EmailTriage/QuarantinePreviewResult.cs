namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The preview of a quarantined message. No caller reads a member of it yet.
/// </summary>
public class QuarantinePreviewResult
{
}

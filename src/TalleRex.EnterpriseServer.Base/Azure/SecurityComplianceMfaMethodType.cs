namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// An MFA method a security compliance policy may require: its id and name.
/// </summary>
public class SecurityComplianceMfaMethodType
{
    public int Id { get; set; }
    public string Name { get; set; }
}

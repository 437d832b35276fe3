namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// One version of a password's secret in the key vault, with its attributes.
/// </summary>
public class PasswordHistory
{
    public string? Version { get; set; }
    public DateTime? Updated { get; set; }
    public bool? Enabled { get; set; }
    public DateTime? Expires { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? NotBefore { get; set; }
    public string? RecoveryLevel { get; set; }
}

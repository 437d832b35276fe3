/*
 * One version entry in a password's history, with version id, lifecycle timestamps, enabled flag
 * and recovery level; every field is nullable.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class DocPasswordHistory
{
    public string? Version { get; set; }

    public DateTime? Updated { get; set; }

    public bool? Enabled { get; set; }

    public DateTime? Expires { get; set; }

    public DateTime? Created { get; set; }

    public DateTime? NotBefore { get; set; }

    public string? RecoveryLevel { get; set; }
}

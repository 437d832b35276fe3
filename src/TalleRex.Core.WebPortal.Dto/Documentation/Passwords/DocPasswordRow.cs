/*
 * List row for a password entry that implements IDocumentation; it carries only whether an MFA
 * secret exists, not the secret or the password value.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class DocPasswordRow : IDocumentation
{
    public int Id { get; set; }

    public string Description { get; set; } = "";

    public DateTime CreatedDate { get; set; }

    public DateTime UpdatedDate { get; set; }

    public bool IsAuthorizationRequired { get; set; }
    
    public bool IsDisabled { get; set; }

    public bool ContainsMfaSecretKey { get; set; }

    public DocRowAccessType Access { get; set; }
}

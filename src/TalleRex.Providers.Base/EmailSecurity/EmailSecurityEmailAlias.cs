namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>An alias of a mailbox of a protected domain: Alias delivers to LocalPart@Domain.</summary>
public class EmailSecurityEmailAlias
{
    public string Domain { get; set; }
    public string LocalPart { get; set; }
    public string Alias { get; set; }
}

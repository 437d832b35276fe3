namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>The sender lists of a protected domain, one address per entry.</summary>
public class EmailSecurityDomainLists
{
    public string[] Whitelist { get; set; }
    public string[] Blacklist { get; set; }
}

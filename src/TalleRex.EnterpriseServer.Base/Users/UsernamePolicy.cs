namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Rules for account names a policy sets: whether it applies, the symbols allowed besides letters and
/// digits, the length range, and a prefix and suffix added to the name.
/// </summary>
public class UsernamePolicy
{
    public bool Enabled { get; set; }
    public string AllowedSymbols { get; set; }
    public int MinLength { get; set; }
    public int MaxLength { get; set; }
    public string Prefix { get; set; }
    public string Suffix { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// One page of a password's log and the total count of its entries.
/// </summary>
public class PasswordsLogPaged
{
    public int Count { get; set; }
    public PasswordsLog[] Items { get; set; }
}

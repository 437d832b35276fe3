namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// One page of passwords and the total count of passwords matching the filter.
/// </summary>
public class PasswordsPaged
{
    public int Count { get; set; }
    public Password[] Items { get; set; }
}

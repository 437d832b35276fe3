namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A restore channel offered to a user, with the (masked) address the code goes to.
/// </summary>
public class UserPasswordRestoreTypeAddress
{
    public UserPasswordRestoreType Type { get; set; }
    public string? Address { get; set; }
}

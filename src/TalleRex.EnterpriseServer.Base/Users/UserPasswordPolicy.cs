namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Password rules shown to a user who sets a password.
/// </summary>
public class UserPasswordPolicy
{
    public int? MinLength { get; set; }
    public int? MaxLength { get; set; }
    public int? MinNumbers { get; set; }
    public int? MinUpperCase { get; set; }
    public int? MinSymbols { get; set; }
    public bool NotEqualToUserName { get; set; }
    public int? BreachTolerance { get; set; }
}

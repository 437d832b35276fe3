namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A recipient of a notification group.
/// </summary>
public class NotificationGroupUserInfo
{
    public int Id { get; set; }
    public string? Email { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A named list of recipients that a user sends notifications to.
/// </summary>
public class NotificationGroupInfo
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public int UserId { get; set; }
    public NotificationGroupUserInfo[] Recipients { get; set; }
}

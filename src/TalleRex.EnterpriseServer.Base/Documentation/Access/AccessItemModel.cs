namespace TalleRex.EnterpriseServer.Base.Documentation.Access;

/// <summary>
/// A user to grant or withdraw access for, by id with the display name.
/// </summary>
public class AccessItemModel
{
    public int AccessUserId { get; set; }
    public string AccessUserName { get; set; }
}

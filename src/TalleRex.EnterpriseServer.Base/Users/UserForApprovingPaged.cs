namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// One page of the users waiting for approval, with the total count.
/// </summary>
public class UserForApprovingPaged
{
    public int Count { get; set; }
    public UserInfo[] Items { get; set; }
}

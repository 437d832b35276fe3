namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// One account row of the customer and user tables (mapped from the Enterprise Server's UserInfo).
/// FullName is first and last name joined, trimmed when one is missing. Written from its callers.
/// </summary>
public class UserTableRow
{
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string FullName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string CompanyName { get; set; }
    public UserRoleUi RoleId { get; set; }
    public UserStatusUi StatusId { get; set; }
    public bool IsPeer { get; set; }
    public int OwnerId { get; set; }
    public string OwnerUsername { get; set; }
    public int PackagesNumber { get; set; }
}

namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// An account as the portal shows it (mapped from the Enterprise Server's UserInfo, whose
/// Username becomes UserName). Written from its callers: the account pages, the ownership
/// checks and the chat-widget script.
/// </summary>
public class UserUi
{
    public int UserId { get; set; }
    public int OwnerId { get; set; }
    public UserRoleUi Role { get; set; }
    /// <summary>Null when the account's status is not known.</summary>
    public UserStatusUi? Status { get; set; }
    public bool IsPeer { get; set; }
    public string? UserName { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? PrimaryPhone { get; set; }
    public string? CompanyName { get; set; }
    public string? AccountNumber { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? Changed { get; set; }
}

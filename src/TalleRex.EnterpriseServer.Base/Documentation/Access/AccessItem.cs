namespace TalleRex.EnterpriseServer.Base.Documentation.Access;

/// <summary>
/// A user's grant to view a private documentation item for a number of hours.
/// </summary>
public class AccessItem
{
    public int Id { get; set; }
    public int AccessUserId { get; set; }
    public DateTime? SettedAccessAvailable { get; set; }
    public int? ViewAvaialbleHours { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
    public int UpdatedBy { get; set; }
    public AccessStatus AccessStatus { get; set; }
    public string AccessUserFullName { get; set; }
    public DateTime? Accessed { get; set; }
    public int AccountId { get; set; }
    public bool IsExpired { get; set; }
    public int OrgId { get; set; }
    public DateTime? PasswordAccessExpiration { get; set; }
    public int PasswordId { get; set; }
    public DateTime StartDate { get; set; }
}

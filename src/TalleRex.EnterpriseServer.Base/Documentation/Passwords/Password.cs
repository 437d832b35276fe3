using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// A stored password (its value kept in the key vault under Version), with its tags and who made and changed it.
/// DeletedAt is set while the password is disabled.
/// </summary>
public class Password
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Description { get; set; }
    public string Value { get; set; }
    public string Version { get; set; }
    public string Username { get; set; }
    public string User { get; set; }
    public string Url { get; set; }
    public bool IsPrivate { get; set; }
    public bool IsMfa { get; set; }
    public bool ContainsMfaSecretKey { get; set; }
    public bool NotifyOnAccess { get; set; }
    public TagItemModel[] TagItemModels { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? DeletedAt { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
    public int CreatedBy { get; set; }
    public string CreatedByUsername { get; set; }
    public string UpdatedByUsername { get; set; }
}

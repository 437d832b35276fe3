using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.Documentation.Certificates;

/// <summary>
/// A certificate kept in the documentation, with its subject, expiry, tags and (when read for
/// editing) its content and password. A set DeletedAt marks it disabled.
/// </summary>
public class Certificate
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Description { get; set; }
    public string Subject { get; set; }
    public string SubjectAlternativeNames { get; set; }
    public byte[] Cert { get; set; }
    public string Password { get; set; }
    public DateTime? Expires { get; set; }
    public bool IsPrivate { get; set; }
    public TagItemModel[] TagItemModels { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
    public DateTime? DeletedAt { get; set; }
    public string CreatedByUsername { get; set; }
    public string UpdatedByUsername { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// What may be shown about a user's AI API key without revealing it: its prefix and dates.
/// </summary>
public class AiApiKeyMetadata
{
    public string Prefix { get; set; }
    public DateTime? CreatedAt { get; set; }
    public DateTime? ValidTo { get; set; }
    public DateTime? LastUsedAt { get; set; }
}

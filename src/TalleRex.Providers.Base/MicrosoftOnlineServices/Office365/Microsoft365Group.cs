namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A Microsoft 365 group of a tenant.
/// </summary>
public class Microsoft365Group
{
    public string DisplayName { get; set; }
    public string ObjectId { get; set; }
    public string Mail { get; set; }
    public string Description { get; set; }
    public bool? SecurityEnabled { get; set; }
    public bool? MailEnabled { get; set; }
    public string MailNickname { get; set; }
    public string[] Owners { get; set; }
    public string[] Members { get; set; }
}

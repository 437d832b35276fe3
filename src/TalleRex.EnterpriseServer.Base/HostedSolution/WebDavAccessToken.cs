namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A short-lived token that lets an account of an organization open one file over WebDAV.
/// </summary>
public class WebDavAccessToken
{
    public int Id { get; set; }
    public Guid AccessToken { get; set; }
    public int AccountId { get; set; }
    public int ItemId { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string FilePath { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device userless credentials.
/// </summary>
public class DeviceUserlessCredentials
{
    public DateTime LastSuccessfulConnectionTime { get; set; }
    public bool SessionBlacklisted { get; set; }
    public string SessionEncryptionKey { get; set; }
    public string UserlessAppPath32 { get; set; }
    public string UserlessAppPath { get; set; }
    public bool Kiosk { get; set; }
    public bool Optin { get; set; }
    public int DeviceId { get; set; }
    public int Id { get; set; }
    public string DomainName { get; set; }
    public string Key { get; set; }
    public DateTime ExpirationUtcTime { get; set; }
    public UserlessKeyLifetime UserlessKeyLifetime { get; set; }
}

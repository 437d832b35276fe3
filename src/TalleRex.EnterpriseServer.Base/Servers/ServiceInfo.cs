namespace TalleRex.EnterpriseServer.Base.Servers;

public class ServiceInfo
{
    public int ServiceId { get; set; }
    public int ServerId { get; set; }
    public int ProviderId { get; set; }
    public string ServiceName { get; set; }
    public string Comments { get; set; }
    public int ServiceQuotaValue { get; set; }
    public int ClusterId { get; set; }
    public string ServerName { get; set; }
    public string GroupName { get; set; }
    public string ProviderName { get; set; }
    public string FullServiceName { get; set; }
    public string ResourceGroup { get; set; }
    public string DisplayName { get; set; }
    public string ProviderEditorControl { get; set; }
}

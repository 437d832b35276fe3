/*
 * Holds one service's ids, names and display text as plain settable properties with no logic, so
 * nothing here checks that ids, names and provider fields agree.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class ServiceInfoUi
{
    public int ServiceId { get; set; }
    public int ServerId { get; set; }
    public int ProviderId { get; set; }
    public string ServiceName { get; set; }
    public string Comments { get; set; }
    /// <summary>
    /// Defaults to 0 when never assigned, so an unset value looks the same as zero.
    /// </summary>
    public int ServiceQuotaValue { get; set; }
    public int ClusterId { get; set; }
    public string ServerName { get; set; }
    public string GroupName { get; set; }
    public string ProviderName { get; set; }
    /// <summary>
    /// Stored apart from ServiceName and ServerName; nothing here builds it from them.
    /// </summary>
    public string FullServiceName { get; set; }
    public string ProviderLogo { get; set; }
    public string RemoteDesktopAddress { get; set; }
    public string GroupLocalizedName { get; set; }
}

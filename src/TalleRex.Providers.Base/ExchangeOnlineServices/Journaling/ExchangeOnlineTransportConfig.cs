namespace TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;

/// <summary>
/// The organization transport settings (Get-/Set-TransportConfig); JournalingReportNdrTo is the alternate journaling address.
/// </summary>
public class ExchangeOnlineTransportConfig
{
    public string JournalingReportNdrTo { get; set; }
}

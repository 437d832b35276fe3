namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

public class ReleaseQuarantineMessageRequest
{
    public bool AllowSender { get; set; }
    public bool Force { get; set; }
    public string Identity { get; set; }
    public bool ReleaseToAll { get; set; }
    public bool ReportFalsePositive { get; set; }
    public string[] Users { get; set; }
}

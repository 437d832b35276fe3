namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineTransportSensitiveInfoParameter
{
    public string Identity { get; set; }
    public string MaxConfidence { get; set; }
    public string MaxCount { get; set; }
    public string MinConfidence { get; set; }
    public string MinCount { get; set; }
    public string Name { get; set; }
}

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// How far an alert template is published.
/// </summary>
public class PublishingResult
{
    public PublishingType PublishingType { get; set; }
    public string ResourceGroup { get; set; }
}

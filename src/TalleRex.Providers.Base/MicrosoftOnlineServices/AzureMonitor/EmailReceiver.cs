namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// An address that an Azure Monitor action group mails.
/// </summary>
public class EmailReceiver
{
    public string? EmailAddress { get; set; }
}

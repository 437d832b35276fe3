using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// An Azure Monitor action group that mails its receivers when an alert fires.
/// </summary>
public class ActionGroupObject
{
    public int Id { get; set; }
    public string ResourceId { get; set; }
    public List<EmailReceiver> EmailReceivers { get; set; }
}

using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// One page of Azure alert templates with the number of templates that match the filter.
/// </summary>
public class AzureAlertTemplatesPaged
{
    public int RecordsCount { get; set; }
    public AlertTemplate[] AlertTemplatesPage { get; set; }
}

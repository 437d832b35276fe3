using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// The part every Azure Monitor alert template shares: who owns it, what it watches, whom it
/// mails and the Azure rule it was published as. The kind-specific templates hold one of these.
/// </summary>
public class AlertTemplate
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ResourceType { get; set; }
    public string ResourceGroup { get; set; }
    public string ResourceId { get; set; }
    public AlertType AlertType { get; set; }
    /// <summary>Addresses the alert mails, as one text.</summary>
    public string EmailAddresses { get; set; }
    public bool Enabled { get; set; }
    public bool DisablingOnCustomerLevel { get; set; }
    public string AzureRuleId { get; set; }
    public string AzureTargetResourceId { get; set; }
    public int? ImportedFromItemId { get; set; }
    public string StorageLocation { get; set; }
    public ActionGroupObject ActionGroupEntity { get; set; }
    public List<MetricCriteriaObject> Criterias { get; set; }
}

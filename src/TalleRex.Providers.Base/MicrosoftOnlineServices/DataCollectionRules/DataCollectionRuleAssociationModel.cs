namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// An association of an Azure Monitor data collection rule with a resource: the rule it points to
/// and its provisioning state.
/// </summary>
public class DataCollectionRuleAssociationModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string DataCollectionRuleId { get; set; }
    public string ProvisioningState { get; set; }
}

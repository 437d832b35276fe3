namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// Names the Azure Monitor data collection rule to associate: its region, resource group and name
/// (RespurceGroupName is the name the provider reads).
/// </summary>
public class AssociateDataCollectionRuleRequest
{
    public string AzureLocation { get; set; }
    public string RespurceGroupName { get; set; }
    public string RuleName { get; set; }
}

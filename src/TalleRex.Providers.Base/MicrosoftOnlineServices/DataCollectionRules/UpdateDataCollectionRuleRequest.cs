namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// A data collection rule to create or update (the portal's form of it: DataCollectionRule.Id is
/// empty for a new rule, which is then made in ResourceGroupName at Location), sending what it
/// collects to the Log Analytics workspace named by its resource id.
/// </summary>
public class UpdateDataCollectionRuleRequest
{
    public DataCollectionRuleModel DataCollectionRule { get; set; }
    public string ResourceGroupName { get; set; }
    public string Location { get; set; }
    public string WorkspaceResourceId { get; set; }
}

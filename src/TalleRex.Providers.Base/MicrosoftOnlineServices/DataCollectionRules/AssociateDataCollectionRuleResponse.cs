namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// The data collection rule association that Azure Monitor created; Id is its resource path.
/// </summary>
public class AssociateDataCollectionRuleResponse
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
}

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// A row of the Azure alert templates list: what the template watches, who gets the mail and
/// whether customers may switch it off. AzureRuleId is set once a rule was created from it.
/// </summary>
public class AlertTemplateRow
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ResourceType { get; set; }
    public string ResourceGroup { get; set; }
    public AlertTypeUi AlertType { get; set; }
    public string EmailAddresses { get; set; }
    public bool Enabled { get; set; }
    public bool DisablingOnCustomerLevel { get; set; }
    public string AzureRuleId { get; set; }
}

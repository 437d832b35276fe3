namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// Where the alert rules of an alert template are created: an existing resource group, or (when
/// ResourceGroup is empty) a new one named ResourceGroupName in Location.
/// </summary>
public class AlertRuleUi
{
    public int TemplateId { get; set; }
    public string ResourceGroup { get; set; }
    public string ResourceGroupName { get; set; }
    public string Location { get; set; }
}

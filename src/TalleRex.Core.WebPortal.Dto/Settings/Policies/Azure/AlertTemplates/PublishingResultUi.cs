namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// How far an alert template is published as Azure alert rules in an organization.
/// </summary>
public class PublishingResultUi
{
    public PublishingTypeUi PublishingType { get; set; }
    public string ResourceGroup { get; set; }
}

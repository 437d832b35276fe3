/*
 * One label as found in a tenant, with its parent id, parent name and priority. Every string
 * except ParentId starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class TenantSensitivityLabelUi
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string? ParentId { get; set; }
    public string ParentName { get; set; } = string.Empty;
    public int Priority { get; set; }
}

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// Category, display name and query of a saved log search.
/// </summary>
public class SavedSearchPropertiesUi
{
    public string? Category { get; set; }
    public string? DisplayName { get; set; }
    public string? Query { get; set; }
}

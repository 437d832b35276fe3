namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// A saved log search of a Log Analytics workspace (twin of the back end's SavedSearch).
/// </summary>
public class SavedSearchUi
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    public SavedSearchPropertiesUi? Properties { get; set; }
}

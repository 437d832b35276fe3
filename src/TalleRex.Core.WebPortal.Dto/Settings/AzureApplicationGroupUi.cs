/*
 * A named group of catalog apps with a count, an update time and a member list.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureApplicationGroupUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }

    public int AppCount { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    /// <summary>
    /// Starts empty; AppCount is a separate value, not computed from this list.
    /// </summary>
    public List<AzureApplicationCatalogUi> Members { get; set; } = new();
}

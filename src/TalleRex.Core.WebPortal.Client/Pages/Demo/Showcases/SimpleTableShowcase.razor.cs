/*
 * Supplies a demo table with five fixed rows, plus two dropdown option lists whose values match
 * the rows' Type and Status strings and two fields that hold the current choice for each list.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class SimpleTableShowcase
{
    /// <summary>
    /// Every property defaults to an empty string, so no property is null even when left unset.
    /// </summary>
    public class DemoRow
    {
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
    }

    /// <summary>
    /// Both selections start as null until a value is stored.
    /// </summary>
    private string? _selectedType;
    private string? _selectedStatus;

    /// <summary>
    /// Each entry passes the same string twice, and each string occurs as the Type of exactly one
    /// row in LoadData.
    /// </summary>
    private readonly IReadOnlyList<DropdownSelectorItem<string>> _typeFilterItems =
    [
        new DropdownSelectorItem<string>("Web", "Web", false, null),
        new DropdownSelectorItem<string>("DNS", "DNS", false, null),
        new DropdownSelectorItem<string>("Mail", "Mail", false, null),
        new DropdownSelectorItem<string>("Database", "Database", false, null),
        new DropdownSelectorItem<string>("FTP", "FTP", false, null)
    ];

    /// <summary>
    /// Online matches three rows (Alpha, Bravo, Delta) and Offline matches two (Charlie, Echo).
    /// </summary>
    private readonly IReadOnlyList<DropdownSelectorItem<string>> _statusFilterItems =
    [
        new DropdownSelectorItem<string>("Online", "Online", false, null),
        new DropdownSelectorItem<string>("Offline", "Offline", false, null)
    ];

    /// <summary>
    /// Returns an already completed task holding a new five-row array on each call, so callers can
    /// await it with no real loading.
    /// </summary>
    private Task<DemoRow[]> LoadData()
        => Task.FromResult(new[]
        {
            new DemoRow { Name = "Alpha", Type = "Web", Status = "Online" },
            new DemoRow { Name = "Bravo", Type = "DNS", Status = "Online" },
            new DemoRow { Name = "Charlie", Type = "Mail", Status = "Offline" },
            new DemoRow { Name = "Delta", Type = "Database", Status = "Online" },
            new DemoRow { Name = "Echo", Type = "FTP", Status = "Offline" }
        });
}

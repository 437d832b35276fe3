/*
 * Holds the starting selections for several single- and multi-value Select2 demos, each in its own
 * property so one demo's changes leave the others alone, plus one static list of four sample
 * items.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class Select2Showcase
{
    /// <summary>
    /// Every default below is a key from Select2Samples, so each demo opens with existing items
    /// already chosen.
    /// </summary>
    private string SelectedSelect2Value { get; set; } = "standard";
    private string[] SelectedSelect2Values { get; set; } = new[] { "standard", "security" };
    private string SelectedSelect2NoClearValue { get; set; } = "standard";
    private string[] SelectedSelect2MaxValues { get; set; } = new[] { "standard" };
    private string SelectedSelect2DisabledValue { get; set; } = "standard";
    private string[] SelectedSelect2NewValues { get; set; } = new[] { "standard" };

    /// <summary>
    /// The array is shared by all instances; readonly fixes only the reference, not its elements.
    /// </summary>
    private static readonly Select2Item[] Select2Samples =
    {
        new("standard", "Standard"),
        new("security", "Security"),
        new("backup", "Backup"),
        new("monitoring", "Monitoring")
    };
}

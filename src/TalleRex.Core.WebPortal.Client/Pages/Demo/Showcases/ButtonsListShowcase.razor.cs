/*
 * Builds three fixed lists of ActionButton in OnInitialized: four entries mixing styles with and
 * without icons, a single entry, and three entries where one button is disabled. The lists are
 * created once for each component instance, and this code does not change them afterwards.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class ButtonsListShowcase
{
    /// <summary>
    /// Declared null! because OnInitialized assigns all three lists, and Blazor calls it before the
    /// first render, so the fields hold lists by then.
    /// </summary>
    private List<ActionButton> _mixed = null!;
    private List<ActionButton> _single = null!;
    private List<ActionButton> _withDisabled = null!;

    protected override void OnInitialized()
    {
        _mixed =
        [
            new()
            {
                Text = "Save",
                Style = Button.ButtonStyle.Primary,
                IconClass = "brilalin-check",
            },
            new()
            {
                Text = "Export",
                Style = Button.ButtonStyle.Default,
                IconClass = "brilalin-download-arrow",
            },
            new()
            {
                Text = "Archive",
                Style = Button.ButtonStyle.Warning,
            },
            new()
            {
                Text = "Delete",
                Style = Button.ButtonStyle.Danger,
                IconClass = "brilalin-trash",
            },
        ];

        _single =
        [
            new()
            {
                Text = "Run report",
                Style = Button.ButtonStyle.Primary,
                IconClass = "brilalin-airplane",
            },
        ];

        _withDisabled =
        [
            new()
            {
                // Only Reject sets Disabled; Approve and Reassign leave it at its default.
                Text = "Approve",
                Style = Button.ButtonStyle.Success,
            },
            new()
            {
                Text = "Reject",
                Style = Button.ButtonStyle.Danger,
                Disabled = true,
            },
            new()
            {
                Text = "Reassign",
                Style = Button.ButtonStyle.Default,
            },
        ];
    }
}

/*
 * Supplies fixed sample data and starting selections for a dropdown demo page. Three static
 * DropdownItem<string> arrays give flat, partly locked and nested option sets keyed by strings,
 * while an enum and a small item class supply typed and object-valued options. Each string
 * selection property starts at a key that exists in one of these arrays.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class DropdownShowcase
{
    private static readonly DropdownItem<string>[] DropdownSamples =
    [
        new("active", "Active"),
        new("standard", "Standard"),
        new("disabled", "Disabled")
    ];

    /// <summary>
    /// Matches DropdownSamples plus a "locked" entry, the only one built with an extra true
    /// argument.
    /// </summary>
    private static readonly DropdownItem<string>[] DropdownWithDisabledItem =
    [
        new("active", "Active"),
        new("standard", "Standard"),
        new("locked", "Locked", true),
        new("disabled", "Disabled")
    ];

    /// <summary>
    /// Only "media" carries child Items; SelectedNestedDropdownKey starts at its child
    /// "media-images", not at a top-level key.
    /// </summary>
    private static readonly DropdownItem<string>[] DropdownNestedSamples =
    [
        new("documents", "Documents"),
        new("media", "Media")
        {
            Items =
            [
                new("media-images", "Images"),
                new("media-video", "Video"),
                new("media-audio", "Audio")
            ]
        },
        new("archive", "Archive")
    ];

    /// <summary>
    /// Holds only Paused; the enum member named Disabled goes in ExcludedStatuses instead.
    /// </summary>
    private static readonly DemoDropdownStatus[] DisabledStatuses = [DemoDropdownStatus.Paused];
    private static readonly DemoDropdownStatus[] ExcludedStatuses = [DemoDropdownStatus.Disabled];
    /// <summary>
    /// The Ids 1 to 3 are distinct, so items can be told apart even though the Name values are free
    /// text.
    /// </summary>
    private static readonly DemoListItem[] DropdownListSamples =
    [
        new()
        {
            Id = 1,
            Name = "Alpha project"
        },
        new()
        {
            Id = 2,
            Name = "Beta project"
        },
        new()
        {
            Id = 3,
            Name = "Gamma project"
        }
    ];

    private string SelectedDropdownKey { get; set; } = "active";
    private string SelectedPrimaryDropdownKey { get; set; } = "standard";
    private string SelectedOutlinePrimaryDropdownKey { get; set; } = "active";
    private string SelectedOutlineSecondaryDropdownKey { get; set; } = "standard";
    private string SelectedDangerDropdownKey { get; set; } = "disabled";
    private string SelectedSuccessDropdownKey { get; set; } = "active";
    private string SelectedDisabledDropdownKey { get; set; } = "active";
    private string SelectedDropdownDisabledItemKey { get; set; } = "active";
    private string SelectedNestedDropdownKey { get; set; } = "media-images";
    private DemoDropdownStatus? SelectedDropdownStatus { get; set; } = DemoDropdownStatus.Enabled;
    /// <summary>
    /// Has no initializer, so it starts null; it is the only status selection without a preset
    /// value.
    /// </summary>
    private DemoDropdownStatus? SelectedDropdownStatusEmpty { get; set; }
    private DemoDropdownStatus? SelectedDropdownStatusDisabled { get; set; } = DemoDropdownStatus.Enabled;
    private DemoDropdownStatus? SelectedDropdownStatusDisabledArray { get; set; } = DemoDropdownStatus.Enabled;
    private DemoDropdownStatus? SelectedDropdownStatusExcluded { get; set; } = DemoDropdownStatus.Enabled;
    /// <summary>
    /// Both list selections start null, so no project is chosen at first.
    /// </summary>
    private DemoListItem? SelectedListItem { get; set; }
    private DemoListItem? SelectedListItemPrimary { get; set; }

    /// <summary>
    /// Enabled is 0, so default(DemoDropdownStatus) is Enabled, while the nullable properties can
    /// still be null.
    /// </summary>
    private enum DemoDropdownStatus
    {
        Enabled = 0,
        Paused = 1,
        Disabled = 2
    }

    private sealed class DemoListItem
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}

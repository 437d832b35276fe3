/*
 * Renders the backups tab as up to three titled groups of link buttons: Veeam, Azure and Microsoft
 * 365. Each group is described by a static array of BackupLink records. A group is drawn only when
 * Visible finds at least one of its controls in MenuItems. Inside a group, Link draws only those
 * entries whose control is present. Array order is display order, and the Microsoft 365 group gets
 * a wide layout modifier.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class BackupsTab : BaseTab
{
    /// <summary>
    /// Each record pairs a Control with an icon class and a localization key. The same keys, such
    /// as BackupHistory and Settings, are reused across groups and resolved against BackupsTab.
    /// </summary>
    private static readonly BackupLink[] VeeamItems =
    [
        new BackupLink(Control.SpaceExchangeServer_VeeamBackupReport, "brilalin-cloud-arrow", "BackupHistory"),
        new BackupLink(Control.SpaceExchangeServer_VeeamBackupSettings, "brilalin-cloud-gear", "Settings"),
    ];

    private static readonly BackupLink[] AzureItems =
    [
        new BackupLink(Control.SpaceExchangeServer_AzureBackupReport, "brilalin-cloud-arrow", "BackupHistory"),
        new BackupLink(Control.SpaceExchangeServer_AzureBackupSettings, "brilalin-cloud-gear", "Settings"),
    ];

    private static readonly BackupLink[] Microsoft365Items =
    [
        new BackupLink(Control.SpaceExchangeServer_M365BackupOverview, "brilalin-dashboard", "Overview"),
        new BackupLink(Control.SpaceExchangeServer_M365BackupProtectedItems, "brilalin-mark-list", "ProtectedItems"),
        new BackupLink(Control.SpaceExchangeServer_M365BackupPolicies, "brilalin-policy", "ProtectionPolicies"),
        new BackupLink(Control.SpaceExchangeServer_M365BackupRestore, "brilalin-refresh", "Restore"),
        new BackupLink(Control.SpaceExchangeServer_M365BackupHistory, "brilalin-statistic", "BackupHistory"),
        new BackupLink(Control.SpaceExchangeServer_M365BackupSettings, "brilalin-gear", "Settings"),
    ];

    /// <summary>
    /// Each group follows the same shape: a group div, a localized title div, then an items div
    /// filled by Link for every array entry.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "backups");
        __builder.AddAttribute(2, "b-n7vn2bnrnu");

        // Example: if MenuItems holds only SpaceExchangeServer_VeeamBackupSettings, this group
        // renders with its title and a single Settings link. The Azure and Microsoft 365 groups
        // are skipped entirely.
        if (Visible(VeeamItems))
        {
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "backups__group");
            __builder.AddAttribute(5, "b-n7vn2bnrnu");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "backups__title");
            __builder.AddAttribute(8, "b-n7vn2bnrnu");
            __builder.AddContent(9, LocalizationHelper.Localize<BackupsTab>(this, "VeeamBackups", (string?)null));
            __builder.CloseElement();
            // Keeps a whitespace text node between the title and the items, matching the spacing
            // the markup would otherwise have.
            __builder.AddMarkupContent(10, "\r\n            ");
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "backups__items");
            __builder.AddAttribute(13, "b-n7vn2bnrnu");
            // Every iteration uses sequence 14. A repeated sequence inside a loop is the normal
            // Blazor pattern, and diffing handles it positionally.
            foreach (var item in VeeamItems)
                __builder.AddContent(14, Link(item));
            __builder.CloseElement();
            __builder.CloseElement();
        }

        if (Visible(AzureItems))
        {
            __builder.OpenElement(15, "div");
            __builder.AddAttribute(16, "class", "backups__group");
            __builder.AddAttribute(17, "b-n7vn2bnrnu");
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "backups__title");
            __builder.AddAttribute(20, "b-n7vn2bnrnu");
            __builder.AddContent(21, LocalizationHelper.Localize<BackupsTab>(this, "AzureBackups", (string?)null));
            __builder.CloseElement();
            __builder.AddMarkupContent(22, "\r\n            ");
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "backups__items");
            __builder.AddAttribute(25, "b-n7vn2bnrnu");
            foreach (var item in AzureItems)
                __builder.AddContent(26, Link(item));
            __builder.CloseElement();
            __builder.CloseElement();
        }

        if (Visible(Microsoft365Items))
        {
            __builder.OpenElement(27, "div");
            // Only the Microsoft 365 group adds the wide modifier, since it holds six links
            // instead of two.
            __builder.AddAttribute(28, "class", "backups__group backups__group--wide");
            __builder.AddAttribute(29, "b-n7vn2bnrnu");
            __builder.OpenElement(30, "div");
            __builder.AddAttribute(31, "class", "backups__title");
            __builder.AddAttribute(32, "b-n7vn2bnrnu");
            __builder.AddContent(33, LocalizationHelper.Localize<BackupsTab>(this, "Microsoft365Backups", (string?)null));
            __builder.CloseElement();
            __builder.AddMarkupContent(34, "\r\n            ");
            __builder.OpenElement(35, "div");
            __builder.AddAttribute(36, "class", "backups__items");
            __builder.AddAttribute(37, "b-n7vn2bnrnu");
            foreach (var item in Microsoft365Items)
                __builder.AddContent(38, Link(item));
            __builder.CloseElement();
            __builder.CloseElement();
        }

        __builder.CloseElement();
    }

    /// <summary>
    /// Returns true when any entry's control is in MenuItems; an empty array gives false, so no
    /// title is rendered for a group with no links.
    /// </summary>
    private bool Visible(IEnumerable<BackupLink> items) => items.Any(i => MenuItems.Contains(i.Control));

    /// <summary>
    /// Returns a fragment that renders nothing when the item's control is absent, so a visible
    /// group shows only the links the menu allows. Its sequence numbers are local to this fragment.
    /// </summary>
    private RenderFragment Link(BackupLink item) => __builder =>
    {
        if (MenuItems.Contains(item.Control))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(39);
            __builder.AddComponentParameter(40, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(item.Control)));
            __builder.AddComponentParameter(41, "IconClass", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(item.IconClass));
            __builder.AddComponentParameter(42, "Class", "organizations-item");
            __builder.AddAttribute(43, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(44, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<BackupsTab>(this, item.TitleKey, (string?)null));
            }));
            __builder.CloseComponent();
        }
    };

    /// <summary>
    /// Immutable description of one backup link: which control it targets, its icon, and the
    /// localization key for its label.
    /// </summary>
    private record BackupLink(Control Control, string IconClass, string TitleKey);
}

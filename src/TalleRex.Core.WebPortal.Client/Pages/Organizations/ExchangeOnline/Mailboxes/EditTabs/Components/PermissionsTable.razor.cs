/*
 * Renders a fixed reference table of public folder roles and the permissions each role grants,
 * built directly in BuildRenderTree. The header row comes from HeaderColumns, and each body row
 * comes from Rows: a localized role cell followed by one cell per permission, with a check icon
 * where it is granted. Nothing changes between renders except the injected IconsService, so every
 * render produces the same table.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;

public class PermissionsTable : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element so that styles scoped to this attribute
    /// match the component's output.
    /// </summary>
    private const string ScopeAttribute = "b-vykrkmk0fp";

    /// <summary>
    /// The first entry heads the role column, and entry i+1 heads permission character i of each
    /// Rows string, so the two lists must stay in the same order, with ten characters per Rows
    /// string.
    /// </summary>
    private static readonly string[] HeaderColumns =
    {
        "Role",
        "CreateItems",
        "ReadItems",
        "CreateSubfolders",
        "FolderOwner",
        "FolderContact",
        "FolderVisible",
        "EditOwnedItems",
        "EditAllItems",
        "DeleteOwnedItems",
        "DeleteAllItems"
    };

    // One character per permission column, in header order: 'X' = granted, '-' = not granted.
    private static readonly (PublicFolderPermissionType Role, string Permissions)[] Rows =
    {
        (PublicFolderPermissionType.None,             "-----X----"),
        (PublicFolderPermissionType.Owner,            "XXXXXXXXXX"),
        (PublicFolderPermissionType.PublishingEditor, "XXX--XXXXX"),
        (PublicFolderPermissionType.Editor,           "XX---XXXXX"),
        (PublicFolderPermissionType.PublishingAuthor, "XXX--XX-X-"),
        (PublicFolderPermissionType.Author,           "XX---XX-X-"),
        (PublicFolderPermissionType.NonEditingAuthor, "XX---X----"),
        (PublicFolderPermissionType.Reviewer,         "-X---X----"),
        (PublicFolderPermissionType.Contributor,      "X----X----")
    };

    /// <summary>
    /// Only granted cells use it, and every row has at least one 'X', so it must be injected before
    /// the first render.
    /// </summary>
    [Inject] public IconsService IconsService { get; set; }

    /// <summary>
    /// Sequence numbers belong to source positions, not loop passes, so repeated cells reuse the
    /// same numbers, as Blazor's diffing expects.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "table table-striped");
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "thead");
        builder.AddAttribute(4, ScopeAttribute);
        builder.OpenElement(5, "tr");
        builder.AddAttribute(6, ScopeAttribute);
        foreach (var column in HeaderColumns)
        {
            builder.OpenElement(7, "td");
            builder.AddAttribute(8, ScopeAttribute);
            builder.AddContent(9, LocalizationHelper.Localize(this, column));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "tbody");
        builder.AddAttribute(11, ScopeAttribute);
        foreach (var row in Rows)
        {
            builder.OpenElement(12, "tr");
            builder.AddAttribute(13, ScopeAttribute);

            builder.OpenElement(14, "td");
            builder.AddAttribute(15, ScopeAttribute);
            builder.AddContent(16, LocalizationHelper.Localize(row.Role));
            builder.CloseElement();

            // For Reviewer, "-X---X----" checks only ReadItems and FolderVisible. Any character
            // other than 'X' leaves the cell empty.
            foreach (var flag in row.Permissions)
            {
                var granted = flag == 'X';
                builder.OpenElement(17, "td");
                // Attributes must come before any child element, so the class and scope attribute
                // are added before the icon is opened.
                if (granted)
                {
                    builder.AddAttribute(18, "class", "text-center");
                }
                builder.AddAttribute(19, ScopeAttribute);
                if (granted)
                {
                    builder.OpenElement(20, "i");
                    builder.AddAttribute(21, "class", IconsService.Class(IconUi.Check, IconSize.Small));
                    builder.AddAttribute(22, ScopeAttribute);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}

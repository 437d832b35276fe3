/*
 * Renders two ServiceItemsTable components, one for the package's databases and one for its
 * database users. Both receive the same package, service, resource group and admin flag, and
 * differ in title, icon, quota, localized messages and the control used for add and edit links.
 * The component holds no state of its own; it forwards its parameters and the localized strings at
 * every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Shared.Package;

public class ServiceItemsDatabases : ComponentBase
{
    /// <summary>
    /// Passed unchanged to both tables, so both lists always describe the same package.
    /// </summary>
    [Parameter] public int PackageId { get; set; }
    [Parameter] public string DBTitle { get; set; }
    [Parameter] public string DBUsersTitle { get; set; }
    [Parameter] public ResourceGroupsUi GroupName { get; set; }
    [Parameter] public QuotaUi DBQuota { get; set; }
    [Parameter] public QuotaUi DBUsersQuota { get; set; }
    /// <summary>
    /// Used as the add/edit target for the databases table only; AddEditDBUsersControl serves the
    /// users table.
    /// </summary>
    [Parameter] public Control AddEditDBControl { get; set; }
    [Parameter] public Control AddEditDBUsersControl { get; set; }
    [Parameter] public int ServiceId { get; set; }
    /// <summary>
    /// May be null; in that case neither table is given admin rights.
    /// </summary>
    [Parameter] public AuthUser LoggedUser { get; set; }

    [Inject] private IStringLocalizer<ServiceItemsDatabases> Loc { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Computed once per render and passed to both tables, so they always agree on admin
        // status.
        var isAdmin = LoggedUser != null && LoggedUser.Role.GetValueOrDefault() == UserRoleUi.Administrator;

        builder.OpenComponent<ServiceItemsTable>(0);
        builder.AddComponentParameter(1, "PackageId", PackageId);
        builder.AddComponentParameter(2, "Title", DBTitle);
        builder.AddComponentParameter(3, "IconClass", IconsHelper.Class(Control.SpaceMsSqlServer_Index.Icon));
        // The localizer returns the key itself when no resource is found, so a missing translation
        // shows the key text, not an empty message.
        builder.AddComponentParameter(4, "DetachMessage", Loc["DetachDatabaseMessage"].Value);
        builder.AddComponentParameter(5, "GroupName", GroupName);
        builder.AddComponentParameter(6, "IsAdmin", isAdmin);
        builder.AddComponentParameter(7, "Quota", DBQuota);
        builder.AddComponentParameter(8, "AddButtonTitle", Loc["CreateDatabase"].Value);
        // Only the databases table sets IsDatabase; the users table omits it and gets the table's
        // own default.
        builder.AddComponentParameter(9, "IsDatabase", true);
        builder.AddComponentParameter(10, "ServiceId", ServiceId);
        builder.AddComponentParameter(11, "AddEditControlForUrl", AddEditDBControl);
        builder.AddComponentParameter(12, "EditQueryParamForUrl", QueryParam.Databases_Id);
        builder.CloseComponent();

        // Adds plain whitespace between the two tables, matching the line breaks that would sit
        // between them in markup.
        builder.AddMarkupContent(13, "\r\n\r\n");

        builder.OpenComponent<ServiceItemsTable>(14);
        builder.AddComponentParameter(15, "PackageId", PackageId);
        builder.AddComponentParameter(16, "Title", DBUsersTitle);
        builder.AddComponentParameter(17, "IconClass", IconsHelper.Class(IconUi.DatabaseUsers));
        builder.AddComponentParameter(18, "DetachMessage", Loc["DetachDatabaseUserMessage"].Value);
        builder.AddComponentParameter(19, "GroupName", GroupName);
        builder.AddComponentParameter(20, "IsAdmin", isAdmin);
        builder.AddComponentParameter(21, "Quota", DBUsersQuota);
        builder.AddComponentParameter(22, "AddButtonTitle", Loc["CreateDatabaseUser"].Value);
        builder.AddComponentParameter(23, "ServiceId", ServiceId);
        builder.AddComponentParameter(24, "AddEditControlForUrl", AddEditDBUsersControl);
        // Both tables use the same edit query parameter, Databases_Id, to carry the id of the item
        // being edited.
        builder.AddComponentParameter(25, "EditQueryParamForUrl", QueryParam.Databases_Id);
        builder.CloseComponent();
    }
}
